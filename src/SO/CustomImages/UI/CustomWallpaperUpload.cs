/*
 * Wallpaper version of the upload panel: it saves under CustomImages/Wallpaper, and on confirm it
 * writes the preview texture with the slider tiling and offset, then broadcasts the JSON path
 * through CustomWallpaperEventInvoker.
 */
using System.IO;
using CustomImagesUpload.Persistence;
using UnityEngine;

namespace CustomImagesUpload.UI
{
    public class CustomWallpaperUpload : BaseCustomImageUploadUI
    {
        protected override string SaveFolder => Path.Combine(Application.persistentDataPath, "CustomImages/Wallpaper");
        
        protected override void ConfirmImage()
        {
            // Closing first still leaves the texture readable, because it is cleared only after
            // the close animation.
            base.ConfirmImage();

            var texture = previewMaterial.GetTexture(MainTex) as Texture2D;
            if (texture == null)
            {
                Debug.Log("No preview texture found!");
                return;
            }
            
            var jsonFilePath = CustomImagePersistence.Save(SaveFolder, texture,  TextureScale, TextureOffset);
            
            if (string.IsNullOrEmpty(jsonFilePath))
            {
                return;
            }

            CustomWallpaperEventInvoker.WallpaperSaved(jsonFilePath);
        }
    }
}
