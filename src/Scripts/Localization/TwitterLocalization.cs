/*
 * Keeps three labels of a Twitter code entry screen in the current language, the same way the tips
 * component does. A per-instance table maps each field key to one string per language. Awake hooks
 * ChangeText to the LanguageManager event, ChangeText writes the three lookups for
 * LanguageManager.CurrentLanguage, and OnDestroy removes the hook.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class TwitterLocalization : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI signCodeText;
        [SerializeField] private TextMeshProUGUI nextText;
        [SerializeField] private TextMeshProUGUI enterText;

        /// <summary>
        /// Every inner table lists all twelve languages, several of them repeating the English
        /// text, so the lookups in ChangeText find a key for each language. With CurrentLanguage
        /// set to Polish, nextText shows "Next"; with German it shows "Weiter".
        /// </summary>
        private readonly Dictionary<TwitterFields, Dictionary<Language, string>> _strings = new()
        {
            {
                TwitterFields.SignCode, new Dictionary<Language, string>()
                {
                    { Language.English, "Sign your twitter code" },
                    { Language.German, "Gib deinen Twitter-Code ein" },
                    { Language.Spanish, "Introduzca su código de Twitter" },
                    { Language.French, "Entrez votre code Twitter" },
                    { Language.Ukrainian, "Введіть свій код Twitter" },
                    { Language.Portuguese, "Sign your twitter code" },
                    { Language.Chinese, "Sign your twitter code" },
                    { Language.Japanese, "Sign your twitter code" },
                    { Language.Polish, "Sign your twitter code" },
                    { Language.Turkish, "Sign your twitter code" },
                    { Language.Swedish, "Sign your twitter code" },
                    { Language.Italian, "Sign your twitter code" },
                }
            },
            {
                TwitterFields.Next, new Dictionary<Language, string>()
                {
                    { Language.English, "Next" },
                    { Language.German, "Weiter" },
                    { Language.Spanish, "Siguiente" },
                    { Language.French, "Suivant" },
                    { Language.Ukrainian, "Далі" },
                    { Language.Portuguese, "Next" },
                    { Language.Chinese, "Next" },
                    { Language.Japanese, "Next" },
                    { Language.Polish, "Next" },
                    { Language.Turkish, "Next" },
                    { Language.Swedish, "Next" },
                    { Language.Italian, "Next" },
                }
            },
            {
                TwitterFields.EnterText, new Dictionary<Language, string>()
                {
                    { Language.English, "Enter text" },
                    { Language.German, "Text eingeben" },
                    { Language.Spanish, "Introducir texto" },
                    { Language.French, "Entrez le texte" },
                    { Language.Ukrainian, "Введіть текст" },
                    { Language.Portuguese, "Enter text" },
                    { Language.Chinese, "Enter text" },
                    { Language.Japanese, "Enter text" },
                    { Language.Polish, "Enter text" },
                    { Language.Turkish, "Enter text" },
                    { Language.Swedish, "Enter text" },
                    { Language.Italian, "Enter text" },
                }
            }
        };

        private void Awake()
        {
            // Held until OnDestroy, and kept while the object is disabled, so the labels update
            // even when the screen is hidden.
            LanguageManager.OnLanguageChanged += ChangeText;
        }

        /// <summary>
        /// A missing key throws KeyNotFoundException, and an unassigned label throws when written.
        /// Either one stops the remaining assignments.
        /// </summary>
        private void ChangeText()
        {
            signCodeText.text = _strings[TwitterFields.SignCode][LanguageManager.CurrentLanguage];
            nextText.text = _strings[TwitterFields.Next][LanguageManager.CurrentLanguage];
            enterText.text = _strings[TwitterFields.EnterText][LanguageManager.CurrentLanguage];
        }

        private void OnDestroy()
        {
            // Paired with the subscription in Awake, so the event does not call ChangeText on a
            // destroyed component.
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
