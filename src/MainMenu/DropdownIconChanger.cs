/*
 * Every frame, sets the arrow image to the open or the closed sprite according to whether the
 * dropdown list is expanded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class DropdownIconChanger : MonoBehaviour
    {
        [SerializeField] TMP_Dropdown dropdown;
        [SerializeField] Image arrowImage;
        [SerializeField] Sprite arrowClosed;
        [SerializeField] Sprite arrowOpen;

        private void Update()
        {
            arrowImage.sprite = dropdown.IsExpanded ? arrowOpen : arrowClosed;
        }
    }
}
