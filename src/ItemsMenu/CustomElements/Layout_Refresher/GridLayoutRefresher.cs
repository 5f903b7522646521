/*
 * Each time the object is enabled, switches the grid layout on for one frame so it arranges its
 * children, then off so the children keep those positions.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomElements
{
    public class GridLayoutRefresher : MonoBehaviour
    {
        [SerializeField] private GridLayoutGroup gridLayoutGroup;

        private void OnEnable()
        {
            StartCoroutine(UpdateLayout());
        }

        private IEnumerator UpdateLayout()
        {
            gridLayoutGroup.enabled = true;
            yield return null;
            gridLayoutGroup.enabled = false;
        }
    }
}
