/*
 * Localizes six status and prompt labels, driven by two separate events.
 * LanguageManager.OnLanguageChanged triggers ChangeText, which rewrites five labels for the
 * current language. TwitterUIManager.OnNewMessageSet passes an InformationalMessagesFields key to
 * ChangeTweetText, which writes that key's string into the tweet label. Both handlers share one
 * nested table keyed by field, then by language, and both are attached in Awake and detached in
 * OnDestroy. The tweet label therefore follows messages, not language changes: switching language
 * leaves its text as it is until the next message arrives.
 */
using System.Collections.Generic;
using TMPro;
using TwitterAPI;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// All six label fields must be assigned in the Inspector; an empty one throws
    /// NullReferenceException in whichever handler writes to it.
    /// </summary>
    public class InformationalMessagesLocalization : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI screenShotText;
        /// <summary>
        /// postTwitterText is written only by ChangeTweetText, never by ChangeText; the string it
        /// shows depends on the key that arrives with the event.
        /// </summary>
        [SerializeField] private TextMeshProUGUI postTwitterText;
        [SerializeField] private TextMeshProUGUI loadingSongText;
        [SerializeField] private TextMeshProUGUI enterColorText;
        /// <summary>
        /// beforeAutoSaveText and autoSaveText take the BeforeAutoSave and AutoSave entries; the
        /// seconds count in the first is literal text inside each translation, so changing it means
        /// editing all twelve strings.
        /// </summary>
        [SerializeField] private TextMeshProUGUI beforeAutoSaveText;
        [SerializeField] private TextMeshProUGUI autoSaveText;
        
        /// <summary>
        /// The table holds eight keys, more than ChangeText uses: TwitterPost, TwitterFailed and
        /// BigTweet are reached only through ChangeTweetText's parameter. Each key lists the same
        /// twelve languages, so a lookup fails with KeyNotFoundException only for a language value
        /// outside that set.
        /// </summary>
        private readonly Dictionary<InformationalMessagesFields, Dictionary<Language, string>> _strings = new()
        {
            {
                InformationalMessagesFields.Screenshot, new()
                {
                    {Language.English, "Screenshot saved to your desktop"},
                    {Language.German, "Screenshot auf Ihrem Desktop gespeichert"},
                    {Language.Spanish, "Captura de pantalla guardada en el escritorio"},
                    {Language.French, "Capture d'écran enregistrée sur votre bureau"},
                    {Language.Ukrainian, "Скріншот збережено на робочому столі"},
                    {Language.Portuguese, "Captura de tela salva em sua área de trabalho"},
                    {Language.Chinese, "截图已保存到您的桌面"},
                    {Language.Japanese, "スクリーンショットはデスクトップに保存されました"},
                    {Language.Polish, "Zrzut ekranu zapisany na pulpicie"},
                    {Language.Turkish, "Masaüstünüze kaydedilen ekran görüntüsü"},
                    {Language.Swedish, "Skärmdump sparad på skrivbordet"},
                    {Language.Italian, "Screenshot salvato sul desktop"}
                }
            },
            {
                InformationalMessagesFields.TwitterPost, new()
                {
                    {Language.English, "Tweet posted successfully"},
                    {Language.German, "Tweet erfolgreich gesendet"},
                    {Language.Spanish, "Tweet publicado correctamente"},
                    {Language.French, "Tweet posté avec succès"},
                    {Language.Ukrainian, "Твіт успішно опублікований"},
                    {Language.Portuguese, "Tweet posted successfully"},
                    {Language.Chinese, "Tweet posted successfully"},
                    {Language.Japanese, "Tweet posted successfully"},
                    {Language.Polish, "Tweet posted successfully"},
                    {Language.Turkish, "Tweet posted successfully"},
                    {Language.Swedish, "Tweet posted successfully"},
                    {Language.Italian, "Tweet posted successfully"}
                }
            },
            {
                InformationalMessagesFields.BigTweet, new()
                {
                    {Language.English, "Enter text"},
                    {Language.German, "Text eingeben"},
                    {Language.Spanish, "Introducir texto"},
                    {Language.French, "Entrez le texte"},
                    {Language.Ukrainian, "Введіть текст"},
                    {Language.Portuguese, "Inserir texto"},
                    {Language.Chinese, "请输入文本"},
                    {Language.Japanese, "テキストを入力してください"},
                    {Language.Polish, "Wprowadź tekst"},
                    {Language.Turkish, "Metin girin"},
                    {Language.Swedish, "Skriv text"},
                    {Language.Italian, "Inserisci il testo"}
                }
            },
            {
                InformationalMessagesFields.TwitterFailed, new()
                {
                    {Language.English, "Tweet posting failed"},
                    {Language.German, "Tweet-Posting fehlgeschlagen"},
                    {Language.Spanish, "Error en la publicación de tweet"},
                    {Language.French, "La publication d'un tweet a échoué"},
                    {Language.Ukrainian, "Не вдалося опублікувати твіт"},
                    {Language.Portuguese, "Tweet posting failed"},
                    {Language.Chinese, "Tweet posting failed"},
                    {Language.Japanese, "Tweet posting failed"},
                    {Language.Polish, "Tweet posting failed"},
                    {Language.Turkish, "Tweet posting failed"},
                    {Language.Swedish, "Tweet posting failed"},
                    {Language.Italian, "Tweet posting failed"}
                }
            },
            {
                InformationalMessagesFields.LoadingSong, new()
                {
                    {Language.English, "Loading song..."},
                    {Language.German, "Lied laden..."},
                    {Language.Spanish, "Cargando canción"},
                    {Language.French, "Chargement de la chanson"},
                    {Language.Ukrainian, "Завантаження пісні"},
                    {Language.Portuguese, "Loading song..."},
                    {Language.Chinese, "Loading song..."},
                    {Language.Japanese, "Loading song..."},
                    {Language.Polish, "Loading song..."},
                    {Language.Turkish, "Loading song..."},
                    {Language.Swedish, "Loading song..."},
                    {Language.Italian, "Loading song..."}
                }
            },
            {
                InformationalMessagesFields.EnterColor, new()
                {
                    {Language.English, "Enter Color"},
                    {Language.German, "Farbe eingeben"},
                    {Language.Spanish, "Introducir color"},
                    {Language.French, "Entrer la couleur"},
                    {Language.Ukrainian, "Введіть колір"},
                    {Language.Portuguese, "Inserir cor"},
                    {Language.Chinese, "请输入颜色"},
                    {Language.Japanese, "色を入力してください"},
                    {Language.Polish, "Wprowadź kolor"},
                    {Language.Turkish, "Renk Girin"},
                    {Language.Swedish, "Ange färg"},
                    {Language.Italian, "Inserisci il colore"}
                }
            },
            {
                InformationalMessagesFields.BeforeAutoSave, new()
                {
                    {Language.English, "Game will be saved in 30 seconds"},
                    {Language.German, "Das Spiel wird in 30 Sekunden gespeichert"},
                    {Language.Spanish, "El juego se guardará en 30 segundos"},
                    {Language.French, "Le jeu sera sauvegardé dans 30 secondes"},
                    {Language.Ukrainian, "Гра буде збережена через 30 секунд"},
                    {Language.Portuguese, "O jogo será guardado em 30 segundos"},
                    {Language.Chinese, "游戏将在 30 秒后保存"},
                    {Language.Japanese, "ゲームは30秒で保存されます"},
                    {Language.Polish, "Gra zostanie zapisana w ciągu 30 sekund"},
                    {Language.Turkish, "Oyun 30 saniye içinde kaydedilecektir"},
                    {Language.Swedish, "Spelet kommer att sparas om 30 sekunder"},
                    {Language.Italian, "Il gioco verrà salvato in 30 secondi"}
                }
            },
            {
                InformationalMessagesFields.AutoSave, new()
                {
                    {Language.English, "Game saved sucessfully"},
                    {Language.German, "Spiel erfolgreich gespeichert"},
                    {Language.Spanish, "Juego guardado correctamente"},
                    {Language.French, "Le jeu a été sauvegardé avec succès"},
                    {Language.Ukrainian, "Гру успішно збережено"},
                    {Language.Portuguese, "Jogo guardado com sucesso"},
                    {Language.Chinese, "游戏保存成功"},
                    {Language.Japanese, "ゲームの保存に成功しました"},
                    {Language.Polish, "Gra została pomyślnie zapisana"},
                    {Language.Turkish, "Oyun başarıyla kaydedildi"},
                    {Language.Swedish, "Spelet sparades framgångsrikt"},
                    {Language.Italian, "Il gioco è stato salvato con successo"}
                }
            }
        };

        /// <summary>
        /// Both subscriptions go on static events, so they keep a reference to this component until
        /// OnDestroy removes them; no label changes until one of the events fires after this Awake.
        /// </summary>
        private void Awake()
        {
            LanguageManager.OnLanguageChanged += ChangeText;
            TwitterUIManager.OnNewMessageSet += ChangeTweetText;
        }
        
        /// <summary>
        /// Updates five of the six labels, indexing the table afresh on each line: with
        /// CurrentLanguage set to Language.Polish, for example, the screenshot label becomes "Zrzut
        /// ekranu zapisany na pulpicie".
        /// </summary>
        private void ChangeText()
        {
            // A throwing lookup or a null label stops the method here, leaving the later labels on
            // their previous text.
            screenShotText.text = _strings[InformationalMessagesFields.Screenshot][LanguageManager.CurrentLanguage];
            loadingSongText.text = _strings[InformationalMessagesFields.LoadingSong][LanguageManager.CurrentLanguage];
            enterColorText.text = _strings[InformationalMessagesFields.EnterColor][LanguageManager.CurrentLanguage];
            beforeAutoSaveText.text = _strings[InformationalMessagesFields.BeforeAutoSave][LanguageManager.CurrentLanguage];
            autoSaveText.text = _strings[InformationalMessagesFields.AutoSave][LanguageManager.CurrentLanguage];
        }
        
        /// <summary>
        /// The caller picks the message: TwitterPost shows the success string and TwitterFailed the
        /// failure string, each in the language current at call time. Any key in the table is
        /// accepted, including ones ChangeText already uses, and a key without an entry throws
        /// KeyNotFoundException.
        /// </summary>
        private void ChangeTweetText(InformationalMessagesFields message)
        {
            // The language is read here and not stored, so a later language change does not
            // revisit this label.
            postTwitterText.text = _strings[message][LanguageManager.CurrentLanguage];
        }

        /// <summary>
        /// Both handlers must be removed, one per event; leaving either attached lets that static
        /// event call into the destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            LanguageManager.OnLanguageChanged -= ChangeText;
            TwitterUIManager.OnNewMessageSet -= ChangeTweetText;
        }
    }
}
