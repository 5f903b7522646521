/*
 * Translates the labels of a settings menu into whichever language is currently selected. A nested
 * lookup table maps each settings field, then each language, to its label text. The component
 * subscribes to a static language-change event when it wakes and unsubscribes when it is
 * destroyed. Each time the event fires, it reads the current language and rewrites every assigned
 * label from the table. Between those two calls the table is never modified, so the component only
 * reads it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Holds one text reference per settings label and rewrites all of them together. Any label
    /// added to the menu needs three matching pieces: a serialized field, an entry in the table,
    /// and an assignment in ChangeText.
    /// </summary>
    public class SettingsLocalization : MonoBehaviour
    {
        /// <summary>
        /// These references are set in the Unity inspector. ChangeText writes to every one of them
        /// with no null check, so a slot left empty makes the handler throw at that assignment. The
        /// labels after it then keep their previous text.
        /// </summary>
        [SerializeField] private TextMeshProUGUI generalText;
        [SerializeField] private TextMeshProUGUI languageText;
        [SerializeField] private TextMeshProUGUI graphicsText;
        [SerializeField] private TextMeshProUGUI resolutionText;
        [SerializeField] private TextMeshProUGUI fullScreenText;
        [SerializeField] private TextMeshProUGUI vSyncText;
        [SerializeField] private TextMeshProUGUI audioText;
        [SerializeField] private TextMeshProUGUI musicText;
        [SerializeField] private TextMeshProUGUI soundEffectsText;
        [SerializeField] private TextMeshProUGUI tipsText;
        [SerializeField] private TextMeshProUGUI hideTallObjectsText;
        [SerializeField] private TextMeshProUGUI controlsText;
        [SerializeField] private TextMeshProUGUI autosaveText;
        [SerializeField] private TextMeshProUGUI measurementsText;
        [SerializeField] private TextMeshProUGUI fpsLimitText;
        /// <summary>
        /// The two camera-sensitivity labels have separate table entries that differ only in their
        /// trailing axis letter. Renaming one without the other makes the pair inconsistent.
        /// </summary>
        [SerializeField] private TextMeshProUGUI sensitivityXText;
        [SerializeField] private TextMeshProUGUI sensitivityYText;
        
        /// <summary>
        /// The table is keyed first by settings field and then by language. It holds 17 field
        /// entries, each with the same 12 languages. Lookups use the dictionary indexer, so a field
        /// or language with no entry throws KeyNotFoundException instead of falling back to another
        /// language. The collection initializer calls Add for each pair, so a repeated key would
        /// throw ArgumentException when the component is constructed. The order of the entries has
        /// no effect, because every read is a keyed lookup.
        /// </summary>
        private readonly Dictionary<OptionsFields, Dictionary<Language, string>> _strings = new()
        {
            {
                OptionsFields.General, new Dictionary<Language, string>
                {
                    { Language.English, "General" }, { Language.German, "Allgemein" },
                    { Language.Spanish, "General" }, { Language.French, "Général" },
                    { Language.Ukrainian, "Загальне" }, { Language.Portuguese, "Geral" },
                    { Language.Chinese, "常规设置" }, { Language.Japanese, "一般設定" },
                    { Language.Polish, "Ogólne" }, { Language.Turkish, "Genel" },
                    { Language.Swedish, "Allmän" }, { Language.Italian, "Generali" }
                }
            },
            {
                OptionsFields.Language, new Dictionary<Language, string>
                {
                    { Language.English, "Language" }, { Language.German, "Sprache" },
                    { Language.Spanish, "Idioma" }, { Language.French, "Langue" },
                    { Language.Ukrainian, "Мова" }, { Language.Portuguese, "Idioma" },
                    { Language.Chinese, "语言" }, { Language.Japanese, "言語" },
                    { Language.Polish, "Język" }, { Language.Turkish, "Dil" },
                    { Language.Swedish, "Språk" }, { Language.Italian, "Lingua" }
                }
            },
            {
                OptionsFields.Tips, new Dictionary<Language, string>
                {
                    { Language.English, "Tips" }, { Language.German, "Hinweise" },
                    { Language.Spanish, "Consejos" }, { Language.French, "Conseils" },
                    { Language.Ukrainian, "Підказки" }, { Language.Portuguese, "Dicas" },
                    { Language.Chinese, "提示" }, { Language.Japanese, "ヒント" },
                    { Language.Polish, "Wskazówki" }, { Language.Turkish, "İpuçları" },
                    { Language.Swedish, "Tips" }, { Language.Italian, "Consigli" }
                }
            },
            {
                OptionsFields.HideTallObjects, new Dictionary<Language, string>
                {
                    { Language.English, "Hide tall objects" }, { Language.German, "Hohe Objekte verstecken" },
                    { Language.Spanish, "Esconder objetos altos" }, { Language.French, "Cachez les objets hauts" },
                    { Language.Ukrainian, "Приховувати високі об'єкти" }, { Language.Portuguese, "Esconder objetos altos" },
                    { Language.Chinese, "隐藏高物体" }, { Language.Japanese, "背の高いオブジェクトを隠す" },
                    { Language.Polish, "Ukryj wysokie przedmioty" }, { Language.Turkish, "Uzun nesneleri saklayın" },
                    { Language.Swedish, "Göm höga föremål" }, { Language.Italian, "Nascondi oggetti alti" }
                }
            },
            {
                OptionsFields.Graphics, new Dictionary<Language, string>
                {
                    { Language.English, "Graphics" }, { Language.German, "Grafiken" },
                    { Language.Spanish, "Gráficos" }, { Language.French, "Graphiques" },
                    { Language.Ukrainian, "Вiдео" }, { Language.Portuguese, "Gráficos" },
                    { Language.Chinese, "图形" }, { Language.Japanese, "グラフィックス" },
                    { Language.Polish, "Grafika" }, { Language.Turkish, "Grafikler" },
                    { Language.Swedish, "Grafik" }, { Language.Italian, "Grafica" }
                }
            },
            {
                OptionsFields.Resolution, new Dictionary<Language, string>
                {
                    { Language.English, "Resolution" }, { Language.German, "Auflösung" },
                    { Language.Spanish, "Resolución" }, { Language.French, "Résolution" },
                    { Language.Ukrainian, "Роздільна здатність" }, { Language.Portuguese, "Resolução" },
                    { Language.Chinese, "分辨率" }, { Language.Japanese, "解像度" },
                    { Language.Polish, "Rozdzielczość" }, { Language.Turkish, "Çözünürlük" },
                    { Language.Swedish, "Upplösning" }, { Language.Italian, "Risoluzione" }
                }
            },
            {
                OptionsFields.FullScreen, new Dictionary<Language, string>
                {
                    { Language.English, "Full Screen" }, { Language.German, "Vollbild" },
                    { Language.Spanish, "Pantalla completa" }, { Language.French, "Plein écran" },
                    { Language.Ukrainian, "Повний екран" }, { Language.Portuguese, "Tela cheia" },
                    { Language.Chinese, "全屏幕" }, { Language.Japanese, "フルスクリーン" },
                    { Language.Polish, "Pełny ekran" }, { Language.Turkish, "Tam Ekran" },
                    { Language.Swedish, "Fullskärm" }, { Language.Italian, "Schermo intero" }
                }
            },
            {
                OptionsFields.VSync, new Dictionary<Language, string>
                {
                    { Language.English, "VSync" }, { Language.German, "VSync" },
                    { Language.Spanish, "VSync" }, { Language.French, "VSync" },
                    { Language.Ukrainian, "Верт. Синхронизацiя" }, { Language.Portuguese, "VSync" },
                    { Language.Chinese, "VSync" }, { Language.Japanese, "VSync" },
                    { Language.Polish, "VSync" }, { Language.Turkish, "VSync" },
                    { Language.Swedish, "VSync" }, { Language.Italian, "VSync" }
                }
            },
            {
                OptionsFields.Audio, new Dictionary<Language, string>
                {
                    { Language.English, "Audio" }, { Language.German, "Audio" },
                    { Language.Spanish, "Audio" }, { Language.French, "Audio" },
                    { Language.Ukrainian, "Аудiо" }, { Language.Portuguese, "Áudio" },
                    { Language.Chinese, "音频" }, { Language.Japanese, "オーディオ" },
                    { Language.Polish, "Audio" }, { Language.Turkish, "Ses" },
                    { Language.Swedish, "Ljud" }, { Language.Italian, "Audio" }
                }
            },
            {
                OptionsFields.Music, new Dictionary<Language, string>
                {
                    { Language.English, "Music" }, { Language.German, "Musik" },
                    { Language.Spanish, "Música" }, { Language.French, "Musique" },
                    { Language.Ukrainian, "Музика" }, { Language.Portuguese, "Música" },
                    { Language.Chinese, "音乐" }, { Language.Japanese, "音楽" },
                    { Language.Polish, "Muzyka" }, { Language.Turkish, "Müzik" },
                    { Language.Swedish, "Musik" }, { Language.Italian, "Musica" }
                }
            },
            {
                OptionsFields.SoundEffects, new Dictionary<Language, string>
                {
                    { Language.English, "Sound Effects" }, { Language.German, "Sound-Effekte" },
                    { Language.Spanish, "Efectos sonoros" }, { Language.French, "Effets sonores" },
                    { Language.Ukrainian, "Звукові ефекти" }, { Language.Portuguese, "Efeitos sonoros" },
                    { Language.Chinese, "音效" }, { Language.Japanese, "効果音" },
                    { Language.Polish, "Efekty dźwiękowe" }, { Language.Turkish, "Ses Efektleri" },
                    { Language.Swedish, "Ljudeffekter" }, { Language.Italian, "Effetti sonori" }
                }
            },
            {
                OptionsFields.Controls, new Dictionary<Language, string>
                {
                    { Language.English, "Controls" }, { Language.German, "Steuerung" },
                    { Language.Spanish, "Controles" }, { Language.French, "Contrôles" },
                    { Language.Ukrainian, "Керування" }, { Language.Portuguese, "Controles" },
                    { Language.Chinese, "控制" }, { Language.Japanese, "制御 " },
                    { Language.Polish, "Sterowanie" }, { Language.Turkish, "Kontroller" },
                    { Language.Swedish, "Kontroller" }, { Language.Italian, "Controlli" }
                }
            },
            {
                OptionsFields.Autosave, new Dictionary<Language, string>
                {
                    { Language.English, "Autosave frequency" }, { Language.German, "Automatische Speicherfrequenz" },
                    { Language.Spanish, "Frecuencia de guardado automático" }, { Language.French, "Fréquence de sauvegarde automatique" },
                    { Language.Ukrainian, "Частота автозбереження" }, { Language.Portuguese, "Frequência de salvamento automático" },
                    { Language.Chinese, "自动保存频率" }, { Language.Japanese, "自動保存頻度" },
                    { Language.Polish, "Częstotliwość automatycznego zapisu" }, { Language.Turkish, "Otomatik kaydetme sıklığı" },
                    { Language.Swedish, "Frekvens för automatisk sparning" }, { Language.Italian, "Frequenza di salvataggio automatico" }
                }
            },
            {
                OptionsFields.Measurements, new Dictionary<Language, string>
                {
                    { Language.English, "Measurement units" }, { Language.German, "Messeinheiten" },
                    { Language.Spanish, "Unidades de medida" }, { Language.French, "Unités de mesure" },
                    { Language.Ukrainian, "Одиниці вимірювання" }, { Language.Portuguese, "Unidades de medida" },
                    { Language.Chinese, "测量单位" }, { Language.Japanese, "測定単位" },
                    { Language.Polish, "Jednostki miary" }, { Language.Turkish, "Ölçü birimleri" },
                    { Language.Swedish, "Mätenheter" }, { Language.Italian, "Unità di misura" }
                }
            },
            {
                OptionsFields.FPSLimit, new Dictionary<Language, string>
                {
                    { Language.English, "FPS Limit" }, { Language.German, "FPS-Begrenzung" },
                    { Language.Spanish, "Límite de FPS" }, { Language.French, "Limite de FPS" },
                    { Language.Ukrainian, "Обмеження FPS" }, { Language.Portuguese, "Limite de FPS" },
                    { Language.Chinese, "FPS限制" }, { Language.Japanese, "FPS制限" },
                    { Language.Polish, "Limit FPS" }, { Language.Turkish, "FPS sınırı" },
                    { Language.Swedish, "FPS-gräns" }, { Language.Italian, "Limite FPS" }
                }
            },
            {
                OptionsFields.SensitivityX, new Dictionary<Language, string>
                {
                    { Language.English, "Camera Sensitivity X" }, { Language.German, "Kameraempfindlichkeit X" },
                    { Language.Spanish, "Sensibilidad de cámara X" }, { Language.French, "Sensibilité de la caméra X" },
                    { Language.Ukrainian, "Чутливість камери X" }, { Language.Portuguese, "Sensibilidade da câmera X" },
                    { Language.Chinese, "相机灵敏度 X" }, { Language.Japanese, " カメラ感度 X" },
                    { Language.Polish, "Czułość kamery X" }, { Language.Turkish, "Kamera hassasiyeti X" },
                    { Language.Swedish, "Kamerakänslighet X" }, { Language.Italian, "Sensibilità della telecamera X" }
                }
            },
            {
                OptionsFields.SensitivityY, new Dictionary<Language, string>
                {
                    { Language.English, "Camera Sensitivity Y" }, { Language.German, "Kameraempfindlichkeit Y" },
                    { Language.Spanish, "Sensibilidad de cámara Y" }, { Language.French, "Sensibilité de la caméra Y" },
                    { Language.Ukrainian, "Чутливість камери Y" }, { Language.Portuguese, "Sensibilidade da câmera Y" },
                    { Language.Chinese, "相机灵敏度 Y" }, { Language.Japanese, " カメラ感度 Y" },
                    { Language.Polish, "Czułość kamery Y" }, { Language.Turkish, "Kamera hassasiyeti Y" },
                    { Language.Swedish, "Kamerakänslighet Y" }, { Language.Italian, "Sensibilità della telecamera Y" }
                }
            }
        };
        
        /// <summary>
        /// This only subscribes and does not call ChangeText. The labels therefore keep the text
        /// authored in the scene until LanguageManager first raises the event. The subscription is
        /// made on a static event, so it is independent of whether the component is enabled and
        /// stays in place until OnDestroy.
        /// </summary>
        private void Awake() => LanguageManager.OnLanguageChanged += ChangeText;
        
        /// <summary>
        /// Runs once per language-change notification. Each line performs two lookups: the field's
        /// inner dictionary, then the current language within it. CurrentLanguage is read again on
        /// every line rather than once, so all seventeen reads see the same value only if it does
        /// not change while this method runs. The assignments are independent of one another, so
        /// their order only matters when one throws, because that stops the lines below it.
        /// </summary>
        private void ChangeText()
        {
            // Worked example: with CurrentLanguage set to German, the first lookup returns the
            // General inner dictionary and the second returns "Allgemein". That string is then
            // written to the label.
            generalText.text = _strings[OptionsFields.General][LanguageManager.CurrentLanguage];
            languageText.text = _strings[OptionsFields.Language][LanguageManager.CurrentLanguage];
            graphicsText.text = _strings[OptionsFields.Graphics][LanguageManager.CurrentLanguage];
            resolutionText.text = _strings[OptionsFields.Resolution][LanguageManager.CurrentLanguage];
            fullScreenText.text = _strings[OptionsFields.FullScreen][LanguageManager.CurrentLanguage];
            // Most languages map VSync to the same literal, so switching between those languages
            // leaves this label unchanged. The lookup still runs for every language, including
            // ones that have their own translation.
            vSyncText.text = _strings[OptionsFields.VSync][LanguageManager.CurrentLanguage];
            audioText.text = _strings[OptionsFields.Audio][LanguageManager.CurrentLanguage];
            musicText.text = _strings[OptionsFields.Music][LanguageManager.CurrentLanguage];
            soundEffectsText.text = _strings[OptionsFields.SoundEffects][LanguageManager.CurrentLanguage];
            tipsText.text = _strings[OptionsFields.Tips][LanguageManager.CurrentLanguage];
            hideTallObjectsText.text = _strings[OptionsFields.HideTallObjects][LanguageManager.CurrentLanguage];
            controlsText.text = _strings[OptionsFields.Controls][LanguageManager.CurrentLanguage];
            // The autosave label and the measurements label below are among the longest strings in
            // several languages. The TextMeshPro component's layout settings must therefore allow
            // for the longer text.
            autosaveText.text = _strings[OptionsFields.Autosave][LanguageManager.CurrentLanguage];
            measurementsText.text = _strings[OptionsFields.Measurements][LanguageManager.CurrentLanguage];
            // The FPS limit entry keeps the "FPS" abbreviation in every language and only
            // translates the surrounding words.
            fpsLimitText.text = _strings[OptionsFields.FPSLimit][LanguageManager.CurrentLanguage];
            // Both sensitivity lines read separate table entries and write to separate labels. An
            // inspector mix-up between sensitivityXText and sensitivityYText would show the wrong
            // axis letter without any error.
            sensitivityXText.text = _strings[OptionsFields.SensitivityX][LanguageManager.CurrentLanguage];
            sensitivityYText.text = _strings[OptionsFields.SensitivityY][LanguageManager.CurrentLanguage];
        }
        
        /// <summary>
        /// Removes the handler that Awake added. Without this, the static event would keep a
        /// reference to this component after its GameObject is destroyed. The next language change
        /// would then call ChangeText on destroyed text objects, and Unity reports such access with
        /// an exception. Because the handler is removed by delegate equality, pairing exactly one
        /// += in Awake with one -= here keeps the count of registrations at zero after destruction.
        /// </summary>
        private void OnDestroy() => LanguageManager.OnLanguageChanged -= ChangeText;
    }
}
