/*
 * Turns a saved JSON and PNG pair into a WallMaterialsData asset registered as a custom wallpaper.
 * It reads the JSON, loads the PNG named there from the same folder, copies baseMaterial, and sets
 * the texture, tiling and offset on the copy. A missing JSON or image logs a warning and returns
 * null.
 */
using System.IO;
using CustomImagesUpload.Persistence;
using RoomCustomization;
using UnityEngine;

namespace CustomImagesUpload
{
    public class CustomWallpaperSoGenerator : MonoBehaviour
    {
        [SerializeField] private Material baseMaterial;
        
        private static readonly int MainTex = Shader.PropertyToID("_BaseMap");
        /// <summary>
        /// Tiling and offset are written as shader vectors under these names, not as the texture's
        /// own scale and offset, which the preview panel uses instead.
        /// </summary>
        private static readonly int Tiling = Shader.PropertyToID("_Tiling");
        private static readonly int Offset = Shader.PropertyToID("_Offset");
        
        public WallMaterialsData GenerateSo(string jsonFilePath)
        {
            if (!File.Exists(jsonFilePath))
            {
                Debug.LogWarning("No JSON found at " + jsonFilePath);
                return null;
            }

            CustomImageData data = JsonUtility.FromJson<CustomImageData>(File.ReadAllText(jsonFilePath));
            
            string directory = Path.GetDirectoryName(jsonFilePath);
            string imagePath = Path.Combine(directory, data.imageFileName);

            if (!File.Exists(imagePath))
            {
                Debug.LogWarning("No image found for " + jsonFilePath);
                return null;
            }

            byte[] fileData = File.ReadAllBytes(imagePath);
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(fileData);

            Material material = new Material(baseMaterial);
            
            material.SetTexture(MainTex, texture);
            material.SetVector(Tiling, data.tiling);
            material.SetVector(Offset, data.offset);
            
            var soData = ScriptableObject.CreateInstance<WallMaterialsData>();
            // The ID is the JSON file name without its extension, the same custom_ stem the PNG
            // uses.
            soData.materialID = Path.GetFileNameWithoutExtension(jsonFilePath);
            soData.material = material;
            // The icon sprite covers the whole texture, with its pivot at the bottom-left corner.
            soData.materialIcon = Sprite.Create(
                texture,
                new Rect(0, 0, texture.width, texture.height),
                Vector2.zero
            );
            
            // Each call creates a new texture, material and asset and registers it before
            // returning.
            GeneralSystems.Storage.AddCustomWallPaper(soData);

            return soData;
        }
    }
}
