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
            var viewHeight = Mathf.CeilToInt(_items.Count / 3f) * 140f;
            wallView.GetComponent<RectTransform>().sizeDelta = new Vector2(450, viewHeight);
            CreateItem(data);
        }

        private void CreateItem(WallMaterialsData data)
        {
            var item = ObjectPlacer.Instance.GetObject(menuItemWall, Vector3.zero, Vector3.zero, wallView.transform);
            item.GetComponent<MenuItemWall>().Initialize(data.materialID);
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(-140f + 140f * _itemsInRow, -_rowCount * 140f);
            _itemsInRow++;

            if (_itemsInRow != 3) return;

            _itemsInRow = 0;
            _rowCount++;
        }
    }
}
