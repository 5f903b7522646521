/*
 * Keeps a row of up to eight recent-color buttons under this transform, fed by
 * ColorSelectionManager.OnNewColorAdded. A color already in the row moves its button to the front.
 * A new color gets a pooled button, or, once eight buttons exist, reuses the last child and
 * re-keys it to the new color. Pressing a button also moves it to the front, so sibling order runs
 * from most to least recent.
 */
using System.Collections.Generic;
using System.Linq;
using GeneralSystems;
using UnityEngine;

namespace ColorSelection
{
    public class RecentButtonsUI : MonoBehaviour
    {
        private const int MAX_BUTTONS_AMOUNT = 8;

        [SerializeField] private GameObject recentButtonPrefab;

        /// <summary>
        /// Keys are exact Color values, so colors that differ even slightly get separate buttons.
        /// </summary>
        private Dictionary<Color, GameObject> _recentButtons = new Dictionary<Color, GameObject>();

        private void Awake()
        {
            ColorSelectionManager.OnNewColorAdded += AddButton;
        }

        private void AddButton(Color color)
        {
            GameObject newObject;

            if (_recentButtons.TryGetValue(color, out GameObject button))
            {
                newObject = button;
            }
            else
            {
                newObject = CreateButton(color);
                if (newObject == null) return;

                _recentButtons.Add(color, newObject);
            }
            
            // Sibling index 0 puts the button first in the row.
            newObject.transform.SetSiblingIndex(0);
        }

        private GameObject CreateButton(Color color)
        {
            GameObject newObject = null;
            
            // At eight buttons, the child at index 7 is the least recent, because used buttons
            // move to index 0; its old color key is removed and the button is recolored.
            if (_recentButtons.Count >= MAX_BUTTONS_AMOUNT)
            {
                if (_recentButtons.Count > MAX_BUTTONS_AMOUNT)
                {
                    var lastColor = _recentButtons.Keys.ToList()[_recentButtons.Count - 1];
                    _recentButtons.Remove(lastColor);
                }
                
                newObject = transform.GetChild(MAX_BUTTONS_AMOUNT - 1).gameObject;
                var oldColor = newObject.GetComponent<RecentColorButton>().GetColor();
                _recentButtons.Remove(oldColor);
            }
            else if (_recentButtons.Count < MAX_BUTTONS_AMOUNT)
            {
                newObject = ObjectPlacer.Instance.GetObject(recentButtonPrefab, Vector3.zero, Vector3.zero, transform);
                // Only newly spawned buttons subscribe here; reused ones keep their existing
                // subscription.
                newObject.GetComponent<RecentColorButton>().OnButtonPressed += SetButtonFirstIndex;
            }
            
            if (newObject != null)
            {
                newObject.GetComponent<RecentColorButton>().SetColor(color);
            }

            return newObject;
        }

        private void SetButtonFirstIndex(Transform button)
        {
            button.SetSiblingIndex(0);
        }

        private void OnDestroy()
        {
            ColorSelectionManager.OnNewColorAdded -= AddButton;
        }
    }
}
