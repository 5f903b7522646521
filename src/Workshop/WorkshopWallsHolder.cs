/*
 * Lays out Workshop wallpapers as menu items in a three-column grid, growing the view's height as
 * each one is added. _itemsInRow and _rowCount track the next free cell.
 */
using System.Collections.Generic;
using GeneralSystems;
using RoomCustomization;
using UI;
using UnityEngine;

namespace Steam.Workshop
{
    public class WorkshopWallsHolder : MonoBehaviour
    {
        public static WorkshopWallsHolder instance;
        private List<WallMaterialsData> _items = new List<WallMaterialsData>();
        [SerializeField] private GameObject wallView;
        [SerializeField] private GameObject menuItemWall;
        private int _itemsInRow;
        private int _rowCount;

        private void Awake() => instance = this;

        public void AddMaterial(WallMaterialsData data)
        {
            _items.Add(data);
            var viewHeight = Mathf.CeilToInt(_items.Count / ItemsSelection.ITEMS_IN_ROW) * ItemsSelection.ITEM_OFFSET;
            wallView.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsSelection.VIEW_WIDTH, viewHeight);
            CreateItem(data);
        }

        private void CreateItem(WallMaterialsData data)
        {
            var item = ObjectPlacer.Instance.GetObject(menuItemWall, Vector3.zero, Vector3.zero, wallView.transform);
            item.GetComponent<MenuItemWall>().Initialize(data.materialID);
            // Example: items 1–3 fill x = -ITEM_OFFSET, 0 and +ITEM_OFFSET on row 0. Item 4 starts
            // row 1 at y = -ITEM_OFFSET.
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(-ItemsSelection.ITEM_OFFSET + ItemsSelection.ITEM_OFFSET * _itemsInRow, -_rowCount * ItemsSelection.ITEM_OFFSET);
            _itemsInRow++;

            if (_itemsInRow != 3) return;

            _itemsInRow = 0;
            _rowCount++;
        }
    }
}
