/*
 * Serializable settings entry that pairs a display label with an autosave time value.
 */
using System;

namespace UI.MainMenu.Settings
{
    [Serializable]
    public class AutoSaveOption
    {
        public string displayText;
        public float time;
    }
}
