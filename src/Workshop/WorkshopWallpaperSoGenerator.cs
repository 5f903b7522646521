/*
 * Builds wall material data for a downloaded Workshop wallpaper. It reads the tiling from
 * WorkshopWallpapers/<name>.bin and loads the image from the wallpaper's workshop folder. Both are
 * applied to a copy of the base material, and the result is registered with Storage and the walls
 * menu before the fetched flag is set.
 */
using System.IO;
using GeneralSystems;
using RoomCustomization;
using UnityEngine;

namespace Steam.Workshop
{
    public class WorkshopWallpaperSoGenerator : MonoBehaviour
    {
        public static WorkshopWallpaperSoGenerator instance;
        [SerializeField] private Material baseMaterial;
        private static readonly int Tiling = Shader.PropertyToID("_Tiling");
        private static readonly int MainTex = Shader.PropertyToID("_BaseMap");

        private void Awake() => instance = this;

        public void GenerateSo(string materialName)
        {
            var soData = ScriptableObject.CreateInstance<WallMaterialsData>();
            Material mat = new Material(baseMaterial);

            //Get .bin data
            byte[] binaryData = File.ReadAllBytes("WorkshopWallpapers/" + materialName + ".bin");

            //Get texture scale
            var textureScale = MaterialConverter.instance.BytesToVector2(binaryData);

            //Get image
            Texture2D image = WorkshopUtilities.GetImageFromFolder(Application.dataPath +
                                                                   "/Wallpapers/Workshop/" + materialName);
            //Set texture to material
            mat.SetTexture(MainTex, image);
            // Unlike floors, tiling goes into the shader's _Tiling vector; the Vector2 widens with
            // zero z and w.
            mat.SetVector(Tiling, textureScale);

            //Create data for UI
            soData.materialID = materialName;
            soData.material = mat;
            soData.materialIcon = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);
            // Workshop wallpapers cannot be recoloured.
            soData.canChangeColor = false;

            //Attach to UI
            Storage.AddWorkshopWallPaper(soData);
            WorkshopWallsHolder.instance.AddMaterial(soData);
            SteamWorkshop.singleton.fetchedContent = true;
        }
    }
}
