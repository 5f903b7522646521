/*
 * Localizes the four captions of a news and guide panel in the same event-driven way as the other
 * localization components. A nested dictionary keyed by VideoGuideFields and then by Language
 * holds the display strings. Awake subscribes ChangeText to LanguageManager.OnLanguageChanged, and
 * OnDestroy unsubscribes it. When the event fires, ChangeText looks up each field for
 * LanguageManager.CurrentLanguage and assigns the result to its serialized TextMeshPro label.
 * Nothing here sets the captions before the first event.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class NewsLocalization : MonoBehaviour
    {
        /// <summary>
        /// Inspector-assigned captions. All four must be set, since ChangeText assigns to each one
        /// without checking for null.
        /// </summary>
        [SerializeField] private TextMeshProUGUI guideText;
        [SerializeField] private TextMeshProUGUI uploadText;
        [SerializeField] private TextMeshProUGUI newUpdateText;
        [SerializeField] private TextMeshProUGUI demoText;
        /// <summary>
        /// Each field maps to one string per language. Every inner dictionary needs an entry for
        /// any language LanguageManager may report, otherwise the indexer in ChangeText throws
        /// KeyNotFoundException. For example, VideoGuideFields.Upload with Language.Polish yields
        /// "Jak przesyłać i pobierać pliki?". Some languages reuse the English text as their value.
        /// </summary>
        private readonly Dictionary<VideoGuideFields, Dictionary<Language, string>> _strings = new()
        {
            {
                VideoGuideFields.Guide, new Dictionary<Language, string>
                {
                    { Language.English, "Workshop guide" },
                    { Language.German, "Workshop-Leitfaden" },
                    { Language.Spanish, "Guía del Workshop" },
                    { Language.French, "Guide de Worskhop" },
                    { Language.Ukrainian, "Гайд на Workshop" },
                    { Language.Portuguese, "Guia do workshop" },
                    { Language.Chinese, "Workshop guide" },
                    { Language.Japanese, "ワークショップガイド" },
                    { Language.Polish, "Workshop guide" },
                    { Language.Turkish, "Workshop guide" },
                    { Language.Swedish, "Verkstadsguide" },
                    { Language.Italian, "Guida al workshop" }
                }
            },
            {
                VideoGuideFields.Upload, new Dictionary<Language, string>
                {
                    { Language.English, "How to upload and download?" },
                    { Language.German, "Wie kann ich hoch- und herunterladen?" },
                    { Language.Spanish, "¿Cómo cargar y descargar?" },
                    { Language.French, "Comment téléverser et télécharger?" },
                    { Language.Ukrainian, "Як завантажити та скачати?" },
                    { Language.Portuguese, "Como fazer upload e download?" },
                    { Language.Chinese, "如何上传和下载？" },
                    { Language.Japanese, "「アップロードとダウンロードの方法は？」" },
                    { Language.Polish, "Jak przesyłać i pobierać pliki?" },
                    { Language.Turkish, "Nasıl yükleme ve indirme yapılır?" },
                    { Language.Swedish, "Hur laddar man upp och laddar ner?" },
                    { Language.Italian, "Come caricare e scaricare?" }
                }
            },
            {
                VideoGuideFields.NewUpdateSoon, new Dictionary<Language, string>
                {
                    { Language.English, "New update" },
                    { Language.German, "Neues Update" },
                    { Language.Spanish, "Nueva actualización" },
                    { Language.French, "Nouvelle mise à jour" },
                    { Language.Ukrainian, "Новий апдейт" },
                    { Language.Portuguese, "Nova atualização" },
                    { Language.Chinese, "新的更新" },
                    { Language.Japanese, "新しいアップデート" },
                    { Language.Polish, "Nowa aktualizacja" },
                    { Language.Turkish, "Yeni güncelleme" },
                    { Language.Swedish, "Ny uppdatering" },
                    { Language.Italian, "Nuovo aggiornamento" }
                }
            },
            {
                VideoGuideFields.Demo, new Dictionary<Language, string>
                {
                    { Language.English, "Support us by wishlisting our NEW GAME!" },
                    { Language.German, "Unterstützen Sie uns, indem Sie unser NEUES SPIEL auf den Wunschzettel setzen!" },
                    { Language.Spanish, "¡Apóyanos añadiendo nuestro NUEVO JUEGO a tu lista de deseos!" },
                    { Language.French, "Soutenez-nous en ajoutant notre NOUVEAU JEU à votre liste de souhaits !" },
                    { Language.Ukrainian, "Підтримайте нас, додавши нашу НОВУ ГРУ до списку бажань!" },
                    { Language.Portuguese, "Nos apoie adicionando nosso NOVO JOGO à sua lista de desejos!" },
                    { Language.Chinese, "通过将我们的新游戏添加到愿望清单来支持我们" },
                    { Language.Japanese, "新しいゲームをウィッシュリストに入れて、私たちをサポートしてください" },
                    { Language.Polish, "Wesprzyj nas, dodając naszą NOWĄ GRĘ do listy życzeń" },
                    { Language.Turkish, "Yeni OYUNUMUZU dilek listesine ekleyerek bizi destekleyin!" },
                    { Language.Swedish, "Stöd oss genom att önskelista vårt NYA SPEL!" },
                    { Language.Italian, "Supportaci aggiungendo alla tua lista dei desideri il nostro NUOVO GIOCO!" }
                }
            }
        };

        /// <summary>
        /// Hooks into the static language event. Changes raised before this component's Awake are
        /// not seen here.
        /// </summary>
        private void Awake()
        {
            LanguageManager.OnLanguageChanged += ChangeText;
        }

        /// <summary>
        /// Pairs each label with one table key. NewUpdateSoon feeds newUpdateText and Demo feeds
        /// demoText. For example, with CurrentLanguage set to Language.Spanish, guideText becomes
        /// "Guía del Workshop".
        /// </summary>
        private void ChangeText()
        {
            guideText.text = _strings[VideoGuideFields.Guide][LanguageManager.CurrentLanguage];
            uploadText.text = _strings[VideoGuideFields.Upload][LanguageManager.CurrentLanguage];
            newUpdateText.text = _strings[VideoGuideFields.NewUpdateSoon][LanguageManager.CurrentLanguage];
            demoText.text = _strings[VideoGuideFields.Demo][LanguageManager.CurrentLanguage];
        }

        /// <summary>
        /// Removing the handler keeps the static event from calling ChangeText on this component
        /// after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
