/*
 * Builds the wallpaper selection grid from three sources in order: built-in wallpapers numbered 1
 * to 139, one tile per JSON file in the custom wallpaper save folder, and a trailing upload
 * button. CustomWallpaperEventInvoker's static save and delete events add or remove custom tiles
 * at runtime; the handlers are attached in Awake and detached in OnDestroy. After every change the
 * view is resized from the tile count, and the grid layout runs for two frames before it is
 * disabled again.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CustomImagesUpload;
using GeneralSystems;
using RoomCustomization;
using UI.MenuItems.Wallpapers;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ItemHolders
{
    public class WallpapersHolder : MonoBehaviour
    {
        [SerializeField] private GameObject wallView;
        [SerializeField] private GameObject menuItemWall;
        [SerializeField] private GameObject menuItemCustomWallAdd;
        [SerializeField] private GameObject menuItemCustomWall;
    
        [SerializeField] private CustomWallpaperSoGenerator soGenerator;
        [SerializeField] private GridLayoutGroup gridLayoutGroup;

        private GameObject _uploadButton;
        /// <summary>
        /// Inclusive upper bound of the built-in IDs; the loop starts at 1, so 139 tiles are made.
        /// </summary>
        private const int LAST_WALL_MATERIAL_ID = 139;
    
        private List<GameObject> _itemsSpawned=new List<GameObject>();
        private string SaveFolder => Path.Combine(Application.persistentDataPath, "CustomImages/Wallpaper");

        private void Awake()
        {
            CustomWallpaperEventInvoker.OnWallpaperSaved += OnNewWallpaperAdded;
            CustomWallpaperEventInvoker.OnWallpaperDeleted += OnWallpaperDeleted;
        }

        private void Start()
        {
            InitializeView();
        }

        private void InitializeView()
        {
            SpawnDefaultItems();
            SpawnCustomWallpapers();
            SpawnUploadButton();
            UpdateViewSize();
        }

        private void SpawnDefaultItems()
        {
            for (int i = 1; i <= LAST_WALL_MATERIAL_ID; i++)
            {
                var item = ObjectPlacer.Instance.GetObject(menuItemWall,Vector3.zero,Vector3.zero, wallView.transform).GetComponent<MenuItemWall>();
                item.Initialize(i.ToString());
                _itemsSpawned.Add(item.gameObject);
            }
        }

        private void SpawnCustomWallpapers()
        {
            // Before the first custom upload the folder may not exist, and the method then adds
            // nothing.
            if (!Directory.Exists(SaveFolder))
            {
                return;
            }

            string[] fileEntries = Directory.GetFiles(SaveFolder, "*.json");
            foreach (string filePath in fileEntries)
            {
                SpawnCustomWallpaper(filePath);
            }
        }

        private void OnNewWallpaperAdded(string jsonFilePath)
        {
            SpawnCustomWallpaper(jsonFilePath);
            UpdateViewSize();
        }

        private void OnWallpaperDeleted(GameObject item)
        {
            if (item == null) return;
        
            // Removing the object from the list before Destroy keeps the tile count used for the
            // height correct.
            _itemsSpawned.Remove(item);
            Destroy(item);
            UpdateViewSize();
        }

        private void SpawnCustomWallpaper(string jsonFilePath)
        {
            WallMaterialsData soData = soGenerator.GenerateSo(jsonFilePath);
            // When GenerateSo returns null, the file is skipped with no tile and no entry in
            // _itemsSpawned.
            if (soData == null)
            {
                return;
            }

            MenuItemCustomWallpaper item = ObjectPlacer.Instance.GetObject(menuItemCustomWall,Vector3.zero,Vector3.zero,wallView.transform).GetComponent<MenuItemCustomWallpaper>();
            item.Initialize(soData.materialID,jsonFilePath);
            _itemsSpawned.Add(item.gameObject);
        }
        
        private void SpawnUploadButton()
        {
            _uploadButton = ObjectPlacer.Instance.GetObject(menuItemCustomWallAdd, Vector3.zero, Vector3.zero,wallView.transform);
            var uploadButton = _uploadButton.GetComponent<MenuItemCustomWallpaperUpload>();
            // The upload button is counted in _itemsSpawned, so it takes a slot in the height
            // calculation.
            _itemsSpawned.Add(uploadButton.gameObject);
        }
        
        private void UpdateViewSize()
        {
            // The view height is the row count, derived from _itemsSpawned.Count and ITEMS_IN_ROW,
            // multiplied by ITEM_OFFSET.
            float newHeight = Mathf.CeilToInt(_itemsSpawned.Count / ItemsSelection.ITEMS_IN_ROW) * ItemsSelection.ITEM_OFFSET;
            wallView.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsSelection.VIEW_WIDTH, newHeight);
            // Tiles spawned by OnNewWallpaperAdded land after the upload button, so this puts it
            // last again.
            _uploadButton.transform.SetAsLastSibling();
        
            StartCoroutine(UpdateLayoutCoroutine());
        }

        private IEnumerator UpdateLayoutCoroutine()
        {
            // The layout is enabled only while it arranges the tiles; afterwards they keep the
            // positions it set.
            gridLayoutGroup.enabled = true;
            yield return null;
            yield return null;  // Disable/enable after a few frames
            gridLayoutGroup.enabled = false;
        }

        private void OnDestroy()
        {
            CustomWallpaperEventInvoker.OnWallpaperSaved -= OnNewWallpaperAdded;
            CustomWallpaperEventInvoker.OnWallpaperDeleted -= OnWallpaperDeleted;
        }
    }
}
