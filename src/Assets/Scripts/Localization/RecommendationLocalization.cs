/*
 * Localizes a single recommendation heading. On each LanguageManager.OnLanguageChanged event,
 * ChangeText writes the string stored for LanguageManager.CurrentLanguage into recommendText.
 * Awake subscribes the handler and OnDestroy removes it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class RecommendationLocalization : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI recommendText;

        /// <summary>
        /// One field with an entry per language. Several languages hold the English phrase as their
        /// value. A language missing from this dictionary makes ChangeText throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<RecommendFields, Dictionary<Language, string>> _strings = new()
        {
            {
                RecommendFields.WeRecommend, new Dictionary<Language, string>
                {
                    { Language.English, "We Recommend" },
                    { Language.German, "Wir empfehlen" },
                    { Language.Spanish, "Recomendamos" },
                    { Language.French, "Nous recommandons" },
                    { Language.Ukrainian, "Ми рекомендуємо" },
                    { Language.Portuguese, "We Recommend" },
                    { Language.Chinese, "We Recommend" },
                    { Language.Japanese, "We Recommend" },
                    { Language.Polish, "We Recommend" },
                    { Language.Turkish, "We Recommend" },
                    { Language.Swedish, "We Recommend" },
                    { Language.Italian, "We Recommend" }
                }
            }
        };

        private void Awake()
        {
            LanguageManager.OnLanguageChanged += ChangeText;
        }

        private void ChangeText()
        {
            // For example, with Language.French this sets "Nous recommandons".
            recommendText.text = _strings[RecommendFields.WeRecommend][LanguageManager.CurrentLanguage];
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the static event from reaching this destroyed component.
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
