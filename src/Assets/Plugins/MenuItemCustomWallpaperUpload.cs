/*
 * Opens the custom wallpaper upload UI when its menu button is clicked, reaching it through the
 * CustomWallpaperUpload component found in the scene during Awake.
 */
using CustomImagesUpload.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MenuItems.Wallpapers
{
    public class MenuItemCustomWallpaperUpload : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTransform;

        [SerializeField] private Button itemButton;

        private CustomWallpaperUpload _customWallpaperUpload;

        private void Awake()
        {
            _customWallpaperUpload = FindObjectOfType<CustomWallpaperUpload>();
            itemButton.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            _customWallpaperUpload.ShowUI();
        }
    }
}
