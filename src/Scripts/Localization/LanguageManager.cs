/*
 * Holds the current language statically; each assignment to CurrentLanguage, even of an unchanged
 * value, raises OnLanguageChanged for subscribed localization components.
 */
using System;
using UnityEngine;

namespace Localization
{
    public class LanguageManager : MonoBehaviour
    {
        private static Language _currentLanguage;
        public static Language CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                _currentLanguage = value;
                OnLanguageChanged?.Invoke();
            }
        }

        public static event Action OnLanguageChanged;
    }
}
