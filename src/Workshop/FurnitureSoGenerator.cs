/*
 * Turns a loaded workshop model into a PlaceableObjectsData asset at runtime and makes it
 * available in the game. The surfaces it can be placed on come from the upload tags. The icon
 * comes from an image in the item's folder when one exists. The asset is then registered with
 * Storage and FurnitureHolder, and setting SteamWorkshop.singleton.fetchedContent lets the
 * download coroutine go on to the next item.
 */
using System.IO;
using System.Linq;
using GeneralSystems;
using Placing;
using UI;
using UnityEngine;

namespace Steam.Workshop
{
    public class FurnitureSoGenerator : MonoBehaviour
    {
        public static FurnitureSoGenerator instance;
        [SerializeField] private LayerMask floorSurface;
        [SerializeField] private LayerMask wallSurface;
        [SerializeField] private LayerMask tableShelfSurface;
        [SerializeField] private LayerMask collideSurface;
        private const string FURNITURE_DIRECTORY_PATH = "/Furniture/Workshop/";
        private const string FLOOR_TAG = "Floor";
        private const string WALL_TAG = "Wall";
        private const string TABLE_SHELF_TAG = "Table/Shelf";
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };

        private void Awake() => instance = this;

        public void GenerateSo(GameObject obj, string fileName, string[] tags)
        {
            var soData = ScriptableObject.CreateInstance<PlaceableObjectsData>();
            // This is the same folder that SteamWorkshop.CopyItem fills for a furniture item when
            // fileName is the item's id.
            var itemDirectory = Application.dataPath + FURNITURE_DIRECTORY_PATH + fileName;

            //Surfaces from the upload tags, the floor when none is given
            var surfaces = 0;
            // Tags must match exactly, including case: {"furniture", "Wall"} gives only
            // wallSurface, while a lowercase "floor" tag adds nothing here.
            if (tags.Contains(FLOOR_TAG)) surfaces |= floorSurface;
            if (tags.Contains(WALL_TAG)) surfaces |= wallSurface;
            if (tags.Contains(TABLE_SHELF_TAG)) surfaces |= tableShelfSurface;
            if (surfaces == 0) surfaces = floorSurface;

            //Create data for UI and placing
            obj.name = fileName;
            soData.name = fileName;
            soData.objectName = fileName;
            soData.prefabDefault = obj;
            soData.mirrorAxis = Vector3.left;
            soData.surfaceToPlace = surfaces;
            soData.collideSurface = collideSurface;

            // Extensions are compared with case, so a folder that holds only .PNG files gets no
            // icon.
            if (Directory.Exists(itemDirectory) && Directory.GetFiles(itemDirectory)
                    .Any(file => ImageExtensions.Contains(Path.GetExtension(file))))
            {
                var image = WorkshopUtilities.GetImageFromFolder(itemDirectory);
                soData.objectIcon = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);
            }

            //Attach to UI
            Storage.AddWorkshopFurniture(soData);
            FurnitureHolder.instance.AddFurniture(soData);
            SteamWorkshop.singleton.fetchedContent = true;
        }
    }
}
