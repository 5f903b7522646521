/*
 * Menu entry that opens the custom floor upload screen when clicked.
 */
using CustomImagesUpload.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MenuItems.Floors
{
    public class MenuItemCustomFloorUpload : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private Button itemButton;

        private CustomFloorUpload _customFloorUpload;
        
        private void Awake()
        {
            // Without the includeInactive argument, only an active CustomFloorUpload is found.
            _customFloorUpload = FindObjectOfType<CustomFloorUpload>();
            itemButton.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            _customFloorUpload.ShowUI();
        }
    }
}
