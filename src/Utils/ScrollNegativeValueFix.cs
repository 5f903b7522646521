/*
 * Each frame, holds the scrollbar's value at 1 while the scrollbar component is disabled; an
 * enabled scrollbar is left alone.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Utils
{
    public class ScrollNegativeValueFix : MonoBehaviour
    {
        [SerializeField]
        private Scrollbar scrollbar;

        private void Update()
        {
            if (!scrollbar.enabled && scrollbar.value != 1)
            {
                scrollbar.value = 1;
            }
        }
    }
}
