/*
 * Builds the furniture catalogue UI by loading every PlaceableObjectsData asset from fixed
 * Resources folders into per-category static lists and copying each into a matching slot of
 * _itemGroups. Awake does the loading, and Start then lays out each group inside the view at the
 * same index in furnitureViews, so Awake must have run first. Items go on a three-column grid
 * whose position is tracked by _itemsInRow and _rowCount, shared between InitializeView,
 * AddFurniture and CreateItem. AddFurniture appends single items to the workshop category at
 * runtime and always targets the last view.
 */
using System.Collections.Generic;
using System.Linq;
using GeneralSystems;
using Placing;
using UnityEngine;

namespace UI
{
    public class FurnitureHolder : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently awakened holder, giving other code a single access
        /// point.
        /// </summary>
        public static FurnitureHolder instance;

        /// <summary>
        /// Each category list is replaced in Awake by the assets found under its folder, so these
        /// initial empty lists only hold until then.
        /// </summary>
        private static List<PlaceableObjectsData> _cupboards = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _tables = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _shelves = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _sofas = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _chairs = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _beds = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _pc = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _electronics = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _music = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _plants = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _decor = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _decorChristmas = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _clothes = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _sport = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _pictures = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _lamps = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _other = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _carpets = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _doors = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _windows = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _decals = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _pets = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _bathroom = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _kitchen = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _coffee = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _food = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _halloween = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _garage = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _baseShapes = new List<PlaceableObjectsData>();
        private static List<PlaceableObjectsData> _simRacing = new List<PlaceableObjectsData>();

        /// <summary>
        /// Workshop items are the only category that can grow after startup, through AddFurniture.
        /// </summary>
        private static List<PlaceableObjectsData> _workshop = new List<PlaceableObjectsData>();

        /// <summary>
        /// Holds 31 lists, indices 0 to 30, one per category in the order Awake fills them; index i
        /// is paired with furnitureViews[i] in Start, so both orders must agree, and windows sit at
        /// 18 before doors at 19.
        /// </summary>
        private readonly List<List<PlaceableObjectsData>> _itemGroups = new List<List<PlaceableObjectsData>>
        {
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>(),
            new List<PlaceableObjectsData>()
        };

        /// <summary>
        /// Needs at least as many entries as _itemGroups, and its last entry must be the workshop
        /// view used by AddFurniture.
        /// </summary>
        [SerializeField] private List<GameObject> furnitureViews;
        [SerializeField] private GameObject menuItemFurniture;

        /// <summary>
        /// Column of the next item, 0 to 2; wraps to 0 when it reaches 3.
        /// </summary>
        private int _itemsInRow;
        /// <summary>
        /// Row of the next item, counted from the top of the current view.
        /// </summary>
        private int _rowCount;

        private void Awake()
        {
            instance = this;

            // LoadAll returns an array; ToList makes a list, and AddRange then copies its elements
            // into the group, so the static field and the group are separate lists afterwards.
            _cupboards = Resources.LoadAll<PlaceableObjectsData>("Objects/Cupboards").ToList();
            _itemGroups[0].AddRange(_cupboards);

            _tables = Resources.LoadAll<PlaceableObjectsData>("Objects/Tables").ToList();
            _itemGroups[1].AddRange(_tables);

            _shelves = Resources.LoadAll<PlaceableObjectsData>("Objects/Shelves").ToList();
            _itemGroups[2].AddRange(_shelves);

            _sofas = Resources.LoadAll<PlaceableObjectsData>("Objects/Sofas").ToList();
            _itemGroups[3].AddRange(_sofas);

            _chairs = Resources.LoadAll<PlaceableObjectsData>("Objects/Chairs").ToList();
            _itemGroups[4].AddRange(_chairs);

            _beds = Resources.LoadAll<PlaceableObjectsData>("Objects/Beds").ToList();
            _itemGroups[5].AddRange(_beds);

            _pc = Resources.LoadAll<PlaceableObjectsData>("Objects/PC").ToList();
            _itemGroups[6].AddRange(_pc);

            _electronics = Resources.LoadAll<PlaceableObjectsData>("Objects/Electronics").ToList();
            _itemGroups[7].AddRange(_electronics);

            _music = Resources.LoadAll<PlaceableObjectsData>("Objects/Music").ToList();
            _itemGroups[8].AddRange(_music);

            _plants = Resources.LoadAll<PlaceableObjectsData>("Objects/Plants").ToList();
            _itemGroups[9].AddRange(_plants);

            _decor = Resources.LoadAll<PlaceableObjectsData>("Objects/Decor").ToList();
            _itemGroups[10].AddRange(_decor);

            _decorChristmas = Resources.LoadAll<PlaceableObjectsData>("Objects/Christmas").ToList();
            _itemGroups[11].AddRange(_decorChristmas);

            _clothes = Resources.LoadAll<PlaceableObjectsData>("Objects/Clothes").ToList();
            _itemGroups[12].AddRange(_clothes);

            _sport = Resources.LoadAll<PlaceableObjectsData>("Objects/Sport").ToList();
            _itemGroups[13].AddRange(_sport);

            _pictures = Resources.LoadAll<PlaceableObjectsData>("Objects/Pictures").ToList();
            _itemGroups[14].AddRange(_pictures);

            _lamps = Resources.LoadAll<PlaceableObjectsData>("Objects/Lamps").ToList();
            _itemGroups[15].AddRange(_lamps);

            _other = Resources.LoadAll<PlaceableObjectsData>("Objects/Other").ToList();
            _itemGroups[16].AddRange(_other);

            _carpets = Resources.LoadAll<PlaceableObjectsData>("Objects/Carpets").ToList();
            _itemGroups[17].AddRange(_carpets);

            _windows = Resources.LoadAll<PlaceableObjectsData>("Objects/Windows").ToList();
            _itemGroups[18].AddRange(_windows);

            _doors = Resources.LoadAll<PlaceableObjectsData>("Objects/Doors").ToList();
            _itemGroups[19].AddRange(_doors);

            _decals = Resources.LoadAll<PlaceableObjectsData>("Objects/Decals").ToList();
            _itemGroups[20].AddRange(_decals);

            _pets = Resources.LoadAll<PlaceableObjectsData>("Objects/PetsDLC").ToList();
            _itemGroups[21].AddRange(_pets);

            _bathroom = Resources.LoadAll<PlaceableObjectsData>("Objects/Bathroom").ToList();
            _itemGroups[22].AddRange(_bathroom);

            _kitchen = Resources.LoadAll<PlaceableObjectsData>("Objects/Kitchen").ToList();
            _itemGroups[23].AddRange(_kitchen);

            _coffee = Resources.LoadAll<PlaceableObjectsData>("Objects/Coffee").ToList();
            _itemGroups[24].AddRange(_coffee);

            _food = Resources.LoadAll<PlaceableObjectsData>("Objects/Food").ToList();
            _itemGroups[25].AddRange(_food);

            _halloween = Resources.LoadAll<PlaceableObjectsData>("Objects/Halloween").ToList();
            _itemGroups[26].AddRange(_halloween);

            _garage = Resources.LoadAll<PlaceableObjectsData>("Objects/GarageDLC").ToList();
            _itemGroups[27].AddRange(_garage);

            _baseShapes = Resources.LoadAll<PlaceableObjectsData>("Objects/BasicShapes").ToList();
            _itemGroups[28].AddRange(_baseShapes);

            _simRacing = Resources.LoadAll<PlaceableObjectsData>("Objects/SimRacingDLC").ToList();
            _itemGroups[29].AddRange(_simRacing);

            // Workshop lands at index 30, the last group, which matches AddFurniture taking the
            // last view.
            _workshop = Resources.LoadAll<PlaceableObjectsData>("Objects/Workshop").ToList();
            _itemGroups[30].AddRange(_workshop);
        }

        private void Start()
        {
            // Throws if furnitureViews has fewer than 31 entries, since every group index is used.
            for (var i = 0; i < _itemGroups.Count; i++) InitializeView(_itemGroups[i], furnitureViews[i]);
        }


        private void InitializeView(List<PlaceableObjectsData> collection, GameObject view)
        {
            // An empty category keeps its view size and creates nothing; the counters are already
            // 0 from the previous view, so skipping the reset below is harmless.
            if (collection.Count == 0) return;
            // The content height is set from the item count so the scroll view covers all rows.
            var height = Mathf.CeilToInt(collection.Count / ItemsSelection.ITEMS_IN_ROW) * ItemsSelection.ITEM_OFFSET;
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsSelection.VIEW_WIDTH, height);

            foreach (var data in collection)
                CreateItem(data, view);


            // Resets the grid cursor so the next category starts again at column 0, row 0.
            _itemsInRow = 0;
            _rowCount = 0;
        }

        public void AddFurniture(PlaceableObjectsData data)
        {
            _workshop.Add(data);
            var view = furnitureViews[furnitureViews.Count - 1];
            var height = Mathf.CeilToInt(_workshop.Count / ItemsSelection.ITEMS_IN_ROW) * ItemsSelection.ITEM_OFFSET;
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsSelection.VIEW_WIDTH, height);

            // Recomputes the cursor from the new count instead of trusting the shared counters,
            // which InitializeView left at zero; for the fifth workshop item, index 4 gives column
            // 4 % 3 = 1 and row 4 / 3 = 1. The literal 3 must match the wrap in CreateItem.
            _itemsInRow = (_workshop.Count - 1) % 3;
            _rowCount = (_workshop.Count - 1) / 3;
            CreateItem(data, view);
        }

        /// <summary>
        /// Places one menu item at the current cursor, then advances it; callers set the cursor
        /// beforehand.
        /// </summary>
        private void CreateItem(PlaceableObjectsData data, GameObject view)
        {
            var item = ObjectPlacer.Instance.GetObject(menuItemFurniture, Vector3.zero, Vector3.zero, view.transform)
                .GetComponent<MenuItemFurniture>();
            // The x offset centres the three columns: column 0, 1 and 2 give -ITEM_OFFSET, 0 and
            // +ITEM_OFFSET; y steps down one ITEM_OFFSET per row, so column 1 of row 1 sits at (0,
            // -ITEM_OFFSET).
            item.Initialize(data.objectName, new Vector2(-ItemsSelection.ITEM_OFFSET + ItemsSelection.ITEM_OFFSET * _itemsInRow, -_rowCount * ItemsSelection.ITEM_OFFSET));
            _itemsInRow++;

            // After the third column the cursor wraps to the start of the next row.
            if (_itemsInRow != 3) return;

            _itemsInRow = 0;
            _rowCount++;
        }
    }
}
