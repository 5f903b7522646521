/*
 * Shows Workshop upload error messages in the player's current language. A nested table maps each
 * WorkshopMessagesFields value to its text in every supported Language. Awake subscribes
 * ChangeErrorText to the static UploadMessagesManager.OnNewErrorMessageSet event, and each time
 * that event fires, the message's string for LanguageManager.CurrentLanguage replaces the text of
 * errorMessageText. The text is set only when a message arrives, so a later language change leaves
 * the shown text as it is until the next message. OnDestroy removes the handler so the static
 * event stops calling a destroyed component.
 */
using System.Collections.Generic;
using Steam.Workshop;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class WorkshopMessagesLocalization : MonoBehaviour
    {
        /// <summary>
        /// Inspector-assigned label that each incoming message overwrites.
        /// </summary>
        [SerializeField] private TextMeshProUGUI errorMessageText;

        /// <summary>
        /// The outer key is the message and the inner key is the language; each of the four
        /// messages has all twelve languages. Any message or language value without an entry here
        /// makes the lookup in ChangeErrorText throw a KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<WorkshopMessagesFields, Dictionary<Language, string>> _strings = new()
        {
            [WorkshopMessagesFields.WorkshopTitle] = new Dictionary<Language, string>
            {
                [Language.English] = "Enter a Workshop title!",
                [Language.German] = "Gib einen Workshop-Titel ein!",
                [Language.Spanish] = "¡Introduce un título para el Workshop!",
                [Language.French] = "Saisissez un titre pour le Workshop !",
                [Language.Ukrainian] = "Введіть назву для Workshop!",
                [Language.Portuguese] = "Insira um título para o Workshop!",
                [Language.Chinese] = "请输入创意工坊标题！",
                [Language.Japanese] = "ワークショップのタイトルを入力してください！",
                [Language.Polish] = "Wpisz tytuł dla Warsztatu!",
                [Language.Turkish] = "Bir Atölye başlığı girin!",
                [Language.Swedish] = "Ange en Workshop-titel!",
                [Language.Italian] = "Inserisci un titolo per il Workshop!"
            },
            [WorkshopMessagesFields.UploadImage] = new Dictionary<Language, string>
            {
                [Language.English] = "Upload an image!",
                [Language.German] = "Lade ein Bild hoch!",
                [Language.Spanish] = "¡Sube una imagen!",
                [Language.French] = "Téléversez une image !",
                [Language.Ukrainian] = "Завантажте зображення!",
                [Language.Portuguese] = "Carregue uma imagem!",
                [Language.Chinese] = "请上传图片！",
                [Language.Japanese] = "画像をアップロードしてください！",
                [Language.Polish] = "Prześlij obraz!",
                [Language.Turkish] = "Bir resim yükleyin!",
                [Language.Swedish] = "Ladda upp en bild!",
                [Language.Italian] = "Carica un'immagine!"
            },
            [WorkshopMessagesFields.Less1Mb] = new Dictionary<Language, string>
            {
                [Language.English] = "The image must be less than 1 MB!",
                [Language.German] = "Das Bild muss kleiner als 1 MB sein!",
                [Language.Spanish] = "¡La imagen debe pesar menos de 1 MB!",
                [Language.French] = "L'image doit faire moins de 1 Mo !",
                [Language.Ukrainian] = "Зображення має бути менше 1 МБ!",
                [Language.Portuguese] = "A imagem deve ter menos de 1 MB!",
                [Language.Chinese] = "图片必须小于 1 MB！",
                [Language.Japanese] = "画像は1MB未満にしてください！",
                [Language.Polish] = "Obraz musi mieć mniej niż 1 MB!",
                [Language.Turkish] = "Resim 1 MB'tan küçük olmalı!",
                [Language.Swedish] = "Bilden måste vara mindre än 1 MB!",
                [Language.Italian] = "L'immagine deve essere inferiore a 1 MB!"
            },
            [WorkshopMessagesFields.ItemExists] = new Dictionary<Language, string>
            {
                [Language.English] = "An item with this ID already exists!",
                [Language.German] = "Ein Objekt mit dieser ID existiert bereits!",
                [Language.Spanish] = "¡Ya existe un objeto con este ID!",
                [Language.French] = "Un objet avec cet ID existe déjà !",
                [Language.Ukrainian] = "Предмет з таким ID вже існує!",
                [Language.Portuguese] = "Já existe um item com este ID!",
                [Language.Chinese] = "此 ID 的物品已存在！",
                [Language.Japanese] = "このIDのアイテムは既に存在します！",
                [Language.Polish] = "Przedmiot o tym ID już istnieje!",
                [Language.Turkish] = "Bu kimliğe sahip bir öge zaten var!",
                [Language.Swedish] = "Ett föremål med detta ID finns redan!",
                [Language.Italian] = "Esiste già un oggetto con questo ID!"
            }
        };

        private void Awake()
        {
            // The handler is added in Awake and removed only in OnDestroy, so messages still
            // update the text while this component is disabled.
            UploadMessagesManager.OnNewErrorMessageSet += ChangeErrorText;
        }

        private void ChangeErrorText(WorkshopMessagesFields message)
        {
            // Two dictionary lookups: first the message, then the language currently selected in
            // LanguageManager.
            errorMessageText.text = _strings[message][LanguageManager.CurrentLanguage];
        }

        private void OnDestroy()
        {
            // Without this, the static event would keep a reference to this component and call it
            // after destruction, touching a destroyed text object.
            UploadMessagesManager.OnNewErrorMessageSet -= ChangeErrorText;
        }
    }
}
