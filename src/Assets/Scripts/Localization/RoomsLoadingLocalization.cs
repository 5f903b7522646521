/*
 * Applies one localized caption, the "last modified" prefix, to every label in a serialized list.
 * The labels are updated whenever LanguageManager raises OnLanguageChanged. Awake subscribes
 * ChangeText, and OnDestroy unsubscribes it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class RoomsLoadingLocalization : MonoBehaviour
    {
        /// <summary>
        /// Every label in this list receives the same string. An empty list makes ChangeText a
        /// no-op, while a null element throws NullReferenceException.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> texts;

        /// <summary>
        /// Single-entry table. The inner dictionary must contain every language LanguageManager can
        /// report, or the lookup in ChangeText throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<RoomsSave, Dictionary<Language, string>> _strings = new()
        {
            {
                RoomsSave.LastModified, new Dictionary<Language, string>
                {
                    { Language.English, "Last modified:" },
                    { Language.German, "Letzte Änderung:" },
                    { Language.Spanish, "Último cambio:" },
                    { Language.French, "Dernière modification:" },
                    { Language.Ukrainian, "Востаннє змінено:" },
                    { Language.Portuguese, "Última modificação:" },
                    { Language.Chinese, "上次修改日期：" },
                    { Language.Japanese, "最終更新日:" },
                    { Language.Polish, "Ostatnio zmodyfikowano:" },
                    { Language.Turkish, "Son değişiklik:" },
                    { Language.Swedish, "Senast ändrad:" },
                    { Language.Italian, "Ultima modifica:" }
                }
            }
        };

        private void Awake()
        {
            LanguageManager.OnLanguageChanged += ChangeText;
        }

        private void ChangeText()
        {
            // The table lookup repeats for each label and returns the same value every time. With
            // Language.Turkish, each label becomes "Son değişiklik:".
            foreach (var text in texts)
            {
                text.text = _strings[RoomsSave.LastModified][LanguageManager.CurrentLanguage];
            }
        }

        private void OnDestroy()
        {
            // Keeps the static event from invoking ChangeText after this component is destroyed.
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
