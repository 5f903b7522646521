/*
 * Serializable settings save: vsync, tips flags, tall-object hiding, theme, look sensitivity, FPS
 * limit, autosave and measurement indexes, and promo flags. tipsAllowedReset starts true; every
 * other field starts at zero or false.
 */
using ColorSelection;
using UI;
using UI.ThemeSwitch;
using UnityEngine;
using UnityEngine.Rendering;
using Weather;

namespace Saving.SaveFiles
{
    [System.Serializable]
    public class SettingsSave
    {
        public int vSyncCount;
        public bool tipsAllowed;
        public bool tipsAllowedReset = true;
        public bool hideTallObjects;
        public ThemeSwitchButton.Theme currentTheme;
        public float sensitivityX;
        public float sensitivityY;
        public int fpsLimitIndex;
        public int autosaveFrequencyIndex;
        public int measurementsIndex;
        public bool dreamGardenPromoShown;
        public bool dreamGardenReleasePromoShown;
    }
}
