/*
 * Shows a count of workshop items loaded out of the total while they download. The start event
 * stores the total and shows the text field, each downloaded-item event advances the count and
 * rewrites the text, and both handlers are unsubscribed on destroy.
 */
using TMPro;
using UnityEngine;

namespace UI
{
    public class LoadingWorkshopItemsUI : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI textField;

        private int _currentItemsLoaded;
        private int _maxItems;

        private string BaseString => "Loading workshop items...";

        private void Awake()
        {
            SteamWorkshop.OnItemsDownloadStarted += InitializeUI;
            SteamWorkshop.OnItemDownloaded += UpdateUI;
        }

        private void InitializeUI(int itemsCount)
        {
            // With zero items, no total is stored and the field is left as it was.
            if (itemsCount == 0) return;

            _maxItems = itemsCount;
            textField.enabled = true;
        }

        private void UpdateUI(string fileName, string[] tagsArray)
        {
            // Example: after the third item of 10, the text reads the base message followed by
            // 3/10. The count is not reset when a new batch starts, so a later batch carries on
            // from the previous count.
            _currentItemsLoaded += 1;
            textField.text = $"{BaseString} {_currentItemsLoaded}/{_maxItems}";
        }

        private void OnDestroy()
        {
            SteamWorkshop.OnItemsDownloadStarted -= InitializeUI;
            SteamWorkshop.OnItemDownloaded -= UpdateUI;
        }
    }
}
