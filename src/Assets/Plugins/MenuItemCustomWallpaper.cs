/*
 * Backs one custom wallpaper entry in the menu. Initialize stores the wallpaper id and the path of
 * its saved JSON record and shows the id's icon. A click applies that id to the walls and plays a
 * click sound. Delete removes the saved record and raises the deleted event with this entry's
 * GameObject only when removal reports success.
 */
using CustomImagesUpload;
using CustomImagesUpload.Persistence;
using GeneralSystems;
using RoomCustomization;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MenuItems.Wallpapers
{
    public class MenuItemCustomWallpaper : MonoBehaviour
    {
        private string _itemId;
        private string _jsonFilePath;

        [SerializeField] private Button itemButton;

        [SerializeField] private Button deleteButton;

        [SerializeField] private Image icon;

        private void Awake()
        {
            itemButton.onClick.AddListener(OnItemButtonClick);
            deleteButton.onClick.AddListener(OnDeleteButtonClick);
        }

        private void OnItemButtonClick()
        {
            WallsPainting.instance.SetNewMaterial(_itemId);
            Audio.AudioManager.instance.PlaySound(Audio.AudioClipType.Click);
        }

        private void OnDeleteButtonClick()
        {
            if (!CustomImagePersistence.Delete(_jsonFilePath))
                return;

            CustomWallpaperEventInvoker.WallpaperDeleted(gameObject);
        }

        /// <summary>
        /// Must be called before either button is pressed, since both handlers read the id and path
        /// stored here.
        /// </summary>
        public void Initialize(string id, string jsonFilePath)
        {
            _itemId = id;
            _jsonFilePath = jsonFilePath;
            icon.sprite = Storage.GetWallMaterialIcon(id);
        }
    }
}
