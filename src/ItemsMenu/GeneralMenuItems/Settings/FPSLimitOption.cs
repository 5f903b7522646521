/*
 * Serializable settings entry that pairs a display label with a frame-rate limit.
 */
using System;

namespace UI.MainMenu.Settings
{
    [Serializable]
    public class FPSLimitOption
    {
        public string displayText;
        public int fpsLimit;
    }
}
