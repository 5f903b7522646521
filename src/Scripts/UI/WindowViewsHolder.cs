/*
 * Fills the window-views menu with one item for each id from 0 to LAST_VIEW_ID, placed on the same
 * three-column grid used elsewhere for furniture, with the content height sized from the item
 * count.
 */
using GeneralSystems;
using UnityEngine;

namespace UI
{
    public class WindowViewsHolder : MonoBehaviour
    {
        /// <summary>
        /// Inclusive upper bound, so five items are created, ids 0 to 4.
        /// </summary>
        private const int LAST_VIEW_ID = 4;
        [SerializeField] private GameObject windowsViewsView;
        [SerializeField] private GameObject menuItemWindowView;

        private void Start()
        {
            InitializeView();
        }

        private void InitializeView()
        {
            var height = Mathf.CeilToInt((LAST_VIEW_ID + 1) / ItemsSelection.ITEMS_IN_ROW) * ItemsSelection.ITEM_OFFSET;
            windowsViewsView.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsSelection.VIEW_WIDTH, height);

            var itemsInRow = 0;
            var rowCount = 0;

            for (var i = 0; i <= LAST_VIEW_ID; i++)
            {
                var item = ObjectPlacer.Instance.GetObject(menuItemWindowView, Vector3.zero, Vector3.zero,
                        windowsViewsView.transform)
                    .GetComponent<MenuItemWindowView>();
                // Same centred grid as furniture items; for i = 3 the cursor is column 0, row 1,
                // giving (-ITEM_OFFSET, -ITEM_OFFSET).
                item.Initialize(i, new Vector2(-ItemsSelection.ITEM_OFFSET + ItemsSelection.ITEM_OFFSET * itemsInRow, -rowCount * ItemsSelection.ITEM_OFFSET));
                itemsInRow++;

                // Wraps to a new row after three items.
                if (itemsInRow != 3) continue;
                itemsInRow = 0;
                rowCount++;
            }
        }
    }
}
