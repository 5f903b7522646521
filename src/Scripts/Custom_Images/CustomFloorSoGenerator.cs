/*
 * Builds a floor material entry from a saved custom image: it reads a JSON description, loads the
 * image it names from the same folder and makes a textured material copy with the stored tiling
 * and offset. The result is registered in Storage and returned; a missing JSON or image file logs
 * a warning, returns null and registers nothing.
 */
using System.IO;
using CustomImagesUpload.Persistence;
using UnityEngine;
using GeneralSystems;
using RoomCustomization;

namespace CustomImagesUpload
{
    public class CustomFloorSoGenerator : MonoBehaviour
    {
        private static readonly int MainTex = Shader.PropertyToID("_BaseMap");

        [SerializeField] private Material baseMaterial;

        public FloorMaterialsData GenerateSo(string jsonFilePath)
        {
            // 1) Make sure JSON exists
            if (!File.Exists(jsonFilePath))
            {
                Debug.LogWarning($"No JSON found at {jsonFilePath}");
                return null;
            }

            // 2) Load JSON -> CustomImageData
            string json = File.ReadAllText(jsonFilePath);
            CustomImageData data = JsonUtility.FromJson<CustomImageData>(json);

            // 3) Build the corresponding image path
            string dir = Path.GetDirectoryName(jsonFilePath);
            string imagePath = Path.Combine(dir, data.imageFileName);
            if (!File.Exists(imagePath))
            {
                Debug.LogWarning($"No image found for {jsonFilePath}");
                return null;
            }

            // 4) Load the raw bytes -> Texture2D
            byte[] textureBytes = File.ReadAllBytes(imagePath);
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(textureBytes); // This expands to actual size

            // Each call makes a new material copy, leaving baseMaterial itself unchanged.
            Material newMat = new Material(baseMaterial);
            newMat.SetTexture(MainTex, texture);
            newMat.SetTextureScale(MainTex, data.tiling);
            newMat.SetTextureOffset(MainTex, data.offset);
            
            // 5) Create a new FloorMaterialsData instance
            FloorMaterialsData so = ScriptableObject.CreateInstance<FloorMaterialsData>();
            // The JSON file name without its extension becomes the material ID, so floor1.json
            // gives floor1.
            so.materialID = Path.GetFileNameWithoutExtension(jsonFilePath);
            so.material = newMat;
            // The icon spans the whole loaded texture, with its pivot at the bottom-left corner.
            so.materialIcon =
                Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            
            // Add custom material to storage
            Storage.AddCustomFloor(so);

            return so;
        }
    }
}
