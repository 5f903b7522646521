/*
 * Builds floor material data for a downloaded Workshop floor. It reads the texture scale from
 * WorkshopFloors/<name>.bin and loads the image from the floor's workshop folder. Both are applied
 * to a copy of the base material, and the result is registered with Storage and the floors menu.
 * Workshop content is then flagged as fetched.
 */
using System.IO;
using GeneralSystems;
using RoomCustomization;
using UnityEngine;

namespace Steam.Workshop
{
    public class WorkshopFloorSoGenerator : MonoBehaviour
    {
        public static WorkshopFloorSoGenerator instance;
        [SerializeField] private Material baseMaterial;
        private static readonly int MainTex = Shader.PropertyToID("_BaseMap");

        private void Awake() => instance = this;

        public void GenerateSo(string materialName)
        {
            var soData = ScriptableObject.CreateInstance<FloorMaterialsData>();
            Material mat = new Material(baseMaterial);

            //Get .bin data
            byte[] binaryData = File.ReadAllBytes("WorkshopFloors/" + materialName + ".bin");

            //Get texture scale
            var textureScale = MaterialConverter.instance.BytesToVector2(binaryData);
            MaterialConverter.instance.BytesToInt(binaryData, 8);

            //Get image
            Texture2D image = WorkshopUtilities.GetImageFromFolder(Application.dataPath + "/Floors/Workshop/" + materialName);
            
            //Set texture to material
            mat.SetTexture(MainTex, image);
            mat.SetTextureScale(MainTex, textureScale);
            
            //Create data for UI
            soData.materialID = materialName;
            soData.material = mat;
            // The icon covers the whole image, with its pivot at the bottom-left.
            soData.materialIcon = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);

            //Attach to UI
            Storage.AddWorkshopFloor(soData);
            WorkshopFloorsHolder.instance.AddMaterial(soData);
            // The fetched flag is set only after the floor is stored and listed.
            SteamWorkshop.singleton.fetchedContent = true;
        }
    }
}
