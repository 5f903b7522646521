/*
 * A button in the floor menu for one user-uploaded floor. Initialize must run before either button
 * is used, because it supplies the material id and the file path the clicks rely on. Clicking
 * applies the floor material. Delete removes the stored file and announces the deletion only if
 * removal succeeded.
 */
using GeneralSystems;
using CustomImagesUpload.Persistence;
using RoomCustomization;
using CustomImagesUpload;
using Audio;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MenuItems.Floors
{
    public class MenuItemCustomFloor : MonoBehaviour
    {
        [SerializeField] private Button itemButton;
        [SerializeField] private Button deleteButton;
        [SerializeField] private Image icon;
        
        private string _itemId;
        private string _jsonFilePath;

        private void Awake()
        {
            itemButton.onClick.AddListener(OnItemButtonClick);
            deleteButton.onClick.AddListener(OnDeleteButtonClick);
        }
    
        private void OnItemButtonClick()
        {
            FloorPainting.instance.SetNewMaterial(_itemId);
            
            AudioManager.instance.PlaySound(AudioClipType.Click);
        }

        private void OnDeleteButtonClick()
        {
            // If Delete reports failure, nothing is announced and the entry stays in the menu.
            bool deleted = CustomImagePersistence.Delete(_jsonFilePath);
            if (!deleted) return;
            
            CustomFloorEventInvoker.FloorDeleted(gameObject);
        }

        public void Initialize(string id, string jsonFilePath)
        {
            _itemId = id;
            _jsonFilePath = jsonFilePath;
            
            // The same id picks both the material applied on click and the icon shown here.
            icon.sprite = Storage.GetFloorMaterialIcon(id);
        }
    }
}
