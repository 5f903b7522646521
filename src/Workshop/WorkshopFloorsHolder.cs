/*
 * Lays out Workshop floor materials as menu items in a three-column grid. The scroll view's height
 * grows as items are added, while _itemsInRow and _rowCount track the next free cell.
 */
using System.Collections.Generic;
using GeneralSystems;
using RoomCustomization;
using UI;
using UnityEngine;

namespace Steam.Workshop
{
    public class WorkshopFloorsHolder : MonoBehaviour
    {
        public static WorkshopFloorsHolder instance;
        private List<FloorMaterialsData> _items = new List<FloorMaterialsData>();
        [SerializeField] private GameObject floorView;
        [SerializeField] private GameObject menuItemFloor;
        private int _itemsInRow;
        private int _rowCount;

        private void Awake() => instance = this;

        public void AddMaterial(FloorMaterialsData data)
        {
            _items.Add(data);
            var viewHeight = Mathf.CeilToInt(_items.Count / ItemsSelection.ITEMS_IN_ROW) * ItemsSelection.ITEM_OFFSET;
            floorView.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsSelection.VIEW_WIDTH, viewHeight);
            CreateItem(data);
        }

        private void CreateItem(FloorMaterialsData data)
        {
            var item = ObjectPlacer.Instance.GetObject(menuItemFloor, Vector3.zero, Vector3.zero, floorView.transform);
            item.GetComponent<MenuItemFloor>().Initialize(data.materialID);
            // Columns sit at -ITEM_OFFSET, 0 and +ITEM_OFFSET. After the third item the row drops
            // by ITEM_OFFSET, so the fourth item lands at (-ITEM_OFFSET, -ITEM_OFFSET).
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(-ItemsSelection.ITEM_OFFSET + ItemsSelection.ITEM_OFFSET * _itemsInRow, -_rowCount * ItemsSelection.ITEM_OFFSET);
            _itemsInRow++;

            if (_itemsInRow != 3) return;

            _itemsInRow = 0;
            _rowCount++;
        }
    }
}
