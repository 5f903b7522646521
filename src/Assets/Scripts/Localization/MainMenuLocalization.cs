/*
 * Keeps the main menu's button labels in step with the language chosen through LanguageManager. A
 * fixed two-level table maps each menu field and then each Language to a display string. Awake
 * subscribes ChangeText to the static OnLanguageChanged event, and OnDestroy removes it again.
 * Each time the event fires, ChangeText reads LanguageManager.CurrentLanguage and writes the
 * matching string into each of the six serialized labels. No text is set here until the event
 * first fires after Awake, so until then the labels show whatever the scene already holds.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class MainMenuLocalization : MonoBehaviour
    {
        /// <summary>
        /// Labels assigned in the Inspector. ChangeText writes to all six without null checks, so
        /// any label left unassigned throws a NullReferenceException on the first language change.
        /// </summary>
        [SerializeField] private TextMeshProUGUI playText;
        [SerializeField] private TextMeshProUGUI roomsText;
        [SerializeField] private TextMeshProUGUI settingsText;
        [SerializeField] private TextMeshProUGUI exitText;
        /// <summary>
        /// Second label for the rooms entry. It reads the same MainMenuFields.Load strings as
        /// roomsText, so both labels always show identical wording.
        /// </summary>
        [SerializeField] private TextMeshProUGUI roomsText2;
        [SerializeField] private TextMeshProUGUI workshopText;

        /// <summary>
        /// Outer key is the menu field and inner key is the language. Each inner dictionary must
        /// hold every Language that LanguageManager can report, because ChangeText uses the indexer
        /// and a missing language throws KeyNotFoundException. For example, Language.German under
        /// MainMenuFields.Play gives "Spielen". The Load key supplies the "Rooms" wording.
        /// </summary>
        private readonly Dictionary<MainMenuFields, Dictionary<Language, string>> _strings = new()
        {
            {
                MainMenuFields.Play, new Dictionary<Language, string>
                {
                    { Language.English, "Play" },
                    { Language.German, "Spielen" },
                    { Language.Spanish, "Jugar" },
                    { Language.French, "Jouer" },
                    { Language.Ukrainian, "Грати" },
                    { Language.Portuguese, "Jogar" },
                    { Language.Chinese, "游戏" },
                    { Language.Japanese, "プレー" },
                    { Language.Polish, "Graj" },
                    { Language.Turkish, "Oyun" },
                    { Language.Swedish, "Spela" },
                    { Language.Italian, "Gioca" }
                }
            },
            {
                MainMenuFields.Load, new Dictionary<Language, string>
                {
                    { Language.English, "Rooms" },
                    { Language.German, "Zimmer" },
                    { Language.Spanish, "Habitaciones" },
                    { Language.French, "Chambres" },
                    { Language.Ukrainian, "Кімнати" },
                    { Language.Portuguese, "Quartos" },
                    { Language.Chinese, "房间" },
                    { Language.Japanese, "部屋" },
                    { Language.Polish, "Pokoje" },
                    { Language.Turkish, "Odalar" },
                    { Language.Swedish, "Rum" },
                    { Language.Italian, "Stanze" }
                }
            },
            {
                MainMenuFields.Settings, new Dictionary<Language, string>
                {
                    { Language.English, "Settings" },
                    { Language.German, "Einstellungen" },
                    { Language.Spanish, "Ajustes" },
                    { Language.French, "Paramètres" },
                    { Language.Ukrainian, "Налаштування" },
                    { Language.Portuguese, "Configurações" },
                    { Language.Chinese, "设置" },
                    { Language.Japanese, "設定" },
                    { Language.Polish, "Ustawienia" },
                    { Language.Turkish, "Ayarlar" },
                    { Language.Swedish, "Inställningar" },
                    { Language.Italian, "Impostazioni" }
                }
            },
            {
                MainMenuFields.Workshop, new Dictionary<Language, string>
                {
                    { Language.English, "Workshop" },
                    { Language.German, "Workshop" },
                    { Language.Spanish, "Workshop" },
                    { Language.French, "Workshop" },
                    { Language.Ukrainian, "Майстерня" },
                    { Language.Portuguese, "Workshop" },
                    { Language.Chinese, "Workshop" },
                    { Language.Japanese, "ワークショップ" },
                    { Language.Polish, "Warsztat" },
                    { Language.Turkish, "Workshop" },
                    { Language.Swedish, "Verkstad" },
                    { Language.Italian, "Workshop" }
                }
            },
            {
                MainMenuFields.Exit, new Dictionary<Language, string>
                {
                    { Language.English, "Exit" },
                    { Language.German, "Beenden" },
                    { Language.Spanish, "Salir" },
                    { Language.French, "Exit" },
                    { Language.Ukrainian, "Вихiд" },
                    { Language.Portuguese, "Sair" },
                    { Language.Chinese, "退出" },
                    { Language.Japanese, "終了" },
                    { Language.Polish, "Wyjście" },
                    { Language.Turkish, "Çıkış" },
                    { Language.Swedish, "Utgång" },
                    { Language.Italian, "Esci" }
                }
            }
        };

        /// <summary>
        /// Subscribing in Awake means the labels only react to changes raised after this object
        /// wakes. A language change raised earlier is missed by this component.
        /// </summary>
        private void Awake()
        {
            LanguageManager.OnLanguageChanged += ChangeText;
        }

        /// <summary>
        /// Event handler that indexes the table twice, first by field and then by the current
        /// language. For example, with CurrentLanguage set to Language.Japanese, settingsText
        /// becomes "設定" and exitText becomes "終了".
        /// </summary>
        private void ChangeText()
        {
            playText.text = _strings[MainMenuFields.Play][LanguageManager.CurrentLanguage];
            roomsText.text = _strings[MainMenuFields.Load][LanguageManager.CurrentLanguage];
            roomsText2.text = _strings[MainMenuFields.Load][LanguageManager.CurrentLanguage];
            settingsText.text = _strings[MainMenuFields.Settings][LanguageManager.CurrentLanguage];
            exitText.text = _strings[MainMenuFields.Exit][LanguageManager.CurrentLanguage];
            workshopText.text = _strings[MainMenuFields.Workshop][LanguageManager.CurrentLanguage];
        }

        /// <summary>
        /// Without this unsubscribe, the static event would keep a reference to the destroyed
        /// component and keep invoking ChangeText on it after the menu is unloaded.
        /// </summary>
        private void OnDestroy()
        {
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
