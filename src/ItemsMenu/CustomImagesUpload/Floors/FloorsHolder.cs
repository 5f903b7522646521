/*
 * Fills the floor selection grid with built-in floors numbered 1 to 113, then one custom floor per
 * saved JSON description, then an upload button. Saved and deleted custom floors arrive as static
 * events from CustomFloorEventInvoker, subscribed in Awake and removed in OnDestroy. Each saved
 * floor or deleted tile resizes the scrolling view and briefly re-enables the grid layout.
 * _itemsSpawned counts every tile, the upload button included, and drives the view height.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CustomImagesUpload;
using GeneralSystems;
using RoomCustomization;
using UI.MenuItems.Floors;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ItemHolders
{
    public class FloorsHolder : MonoBehaviour
    {
        [SerializeField] private GameObject floorView;
        [SerializeField] private GameObject menuItemFloor;
        [SerializeField] private GameObject menuItemCustomFloorAdd;
        [SerializeField] private GameObject menuItemCustomFloor;
    
        [SerializeField] private CustomFloorSoGenerator soGenerator;
        [SerializeField] private GridLayoutGroup gridLayoutGroup;

        private GameObject _uploadButton;
        /// <summary>
        /// Built-in floors take the IDs 1 through this value inclusive, each passed to its tile as
        /// a string.
        /// </summary>
        private const int LAST_FLOOR_MATERIAL_ID = 113;
        
        private List<GameObject> _itemsSpawned=new List<GameObject>();
        private string SaveFolder => Path.Combine(Application.persistentDataPath, "CustomImages/Floor");

        private void Awake()
        {
            CustomFloorEventInvoker.OnFloorSaved += OnNewFloorAdded;
            CustomFloorEventInvoker.OnFloorDeleted += OnFloorDeleted;
        }

        private void Start()
        {
            InitializeView();
        }

        private void InitializeView()
        {
            SpawnDefaultItems();
            SpawnCustomFloors();
            SpawnUploadButton();
            // Must run after SpawnUploadButton, since it moves _uploadButton.
            UpdateViewSize();
        }

        private void SpawnDefaultItems()
        {
            for (int i = 1; i <= LAST_FLOOR_MATERIAL_ID; i++)
            {
                var item = ObjectPlacer.Instance.GetObject(menuItemFloor,Vector3.zero,Vector3.zero, floorView.transform).GetComponent<MenuItemFloor>();
                item.Initialize(i.ToString());
                _itemsSpawned.Add(item.gameObject);
            }
        }

        private void SpawnCustomFloors()
        {
            // No folder means nothing has been saved yet, so only built-in tiles and the upload
            // button appear.
            if (!Directory.Exists(SaveFolder))
            {
                return;
            }

            // Files are processed in the order Directory.GetFiles returns them, which the file
            // system decides.
            string[] fileEntries = Directory.GetFiles(SaveFolder, "*.json");
            foreach (string filePath in fileEntries)
            {
                SpawnCustomFloor(filePath);
            }
        }

        private void OnNewFloorAdded(string jsonFilePath)
        {
            SpawnCustomFloor(jsonFilePath);
            UpdateViewSize();
        }

        private void OnFloorDeleted(GameObject item)
        {
            if (item == null) return;
        
            _itemsSpawned.Remove(item);
            Destroy(item);
            UpdateViewSize();
        }

        private void SpawnCustomFloor(string jsonFilePath)
        {
            FloorMaterialsData soData = soGenerator.GenerateSo(jsonFilePath);
            // A file that yields no data gets no tile and is not counted.
            if (soData == null)
            {
                return;
            }

            MenuItemCustomFloor item = ObjectPlacer.Instance.GetObject(menuItemCustomFloor,Vector3.zero,Vector3.zero,floorView.transform).GetComponent<MenuItemCustomFloor>();
            item.Initialize(soData.materialID,jsonFilePath);
            _itemsSpawned.Add(item.gameObject);
        }
        
        private void SpawnUploadButton()
        {
            _uploadButton = ObjectPlacer.Instance.GetObject(menuItemCustomFloorAdd, Vector3.zero, Vector3.zero,floorView.transform);
            MenuItemCustomFloorUpload uploadButton = _uploadButton.GetComponent<MenuItemCustomFloorUpload>();
            _itemsSpawned.Add(uploadButton.gameObject);
        }

        private void UpdateViewSize()
        {
            // The height is the number of rows, derived from the tile count and ITEMS_IN_ROW,
            // times the per-row offset; the width is fixed.
            float newHeight = Mathf.CeilToInt(_itemsSpawned.Count / ItemsSelection.ITEMS_IN_ROW) * ItemsSelection.ITEM_OFFSET;
            floorView.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsSelection.VIEW_WIDTH, newHeight);
            // New custom tiles are placed after the upload button, so it is moved back to the end
            // of the grid each time.
            _uploadButton.transform.SetAsLastSibling();
        
            StartCoroutine(UpdateLayoutCoroutine());
        }

        private IEnumerator UpdateLayoutCoroutine()
        {
            gridLayoutGroup.enabled = true;
            yield return null;
            // Waiting two frames gives the layout time to position the children before it is
            // switched off and the positions are kept.
            yield return null;  // Disable/enable after a few frames
            gridLayoutGroup.enabled = false;
        }

        private void OnDestroy()
        {
            CustomFloorEventInvoker.OnFloorSaved -= OnNewFloorAdded;
            CustomFloorEventInvoker.OnFloorDeleted -= OnFloorDeleted;
        }
    }
}
