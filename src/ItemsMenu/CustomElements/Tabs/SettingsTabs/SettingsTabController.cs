/*
 * Opens the chosen default tab at Start, which makes the controller close the other tabs.
 */
using UnityEngine;

namespace UI.CustomElements.Tabs.SettingsTabs
{
    public class SettingsTabController : BaseTabController
    {
        [SerializeField] private BaseTab defaultTab;

        private void Start()
        {
            defaultTab.OpenTab();
        }
    }
}
