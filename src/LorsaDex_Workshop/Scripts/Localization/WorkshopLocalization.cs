/*
 * Swaps the text of the workshop screen's labels for the current language whenever the
 * LanguageManager signals a change. Each label is a TextMeshPro component wired in the Inspector,
 * and all translations sit in one nested lookup table keyed first by a WorkshopFields value and
 * then by a Language value. Awake subscribes ChangeText to LanguageManager.OnLanguageChanged and
 * OnDestroy removes it again, so the component only reacts while it exists. Each time the event
 * fires, ChangeText reads LanguageManager.CurrentLanguage and writes the matching string into
 * every label. Labels that share a meaning, such as the three title fields, get the same string.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Must sit on a scene object whose serialized label fields are all assigned in the Inspector,
    /// because ChangeText writes to every one of them without checking for null.
    /// </summary>
    public class WorkshopLocalization : MonoBehaviour
    {
        /// <summary>
        /// Receives the FilePath entry, which is placeholder-style text ending in an ellipsis, for
        /// example "File path..." in English.
        /// </summary>
        [SerializeField] private TextMeshProUGUI filePathText;
        /// <summary>
        /// The three workshopTitleText fields show the same WorkshopTitle string, so any new copy
        /// of this label needs its own field here and its own line in ChangeText.
        /// </summary>
        [SerializeField] private TextMeshProUGUI workshopTitleText1;
        [SerializeField] private TextMeshProUGUI workshopTitleText2;
        [SerializeField] private TextMeshProUGUI workshopTitleText3;
        /// <summary>
        /// The three placement labels each map to their own WorkshopFields key (PlaceOnTableShelf,
        /// PlaceOnWall, PlaceOnFloor), so swapping two of these fields in the Inspector would show
        /// the wrong sentence next to an option.
        /// </summary>
        [SerializeField] private TextMeshProUGUI placeOnTableShelfText;
        [SerializeField] private TextMeshProUGUI placeOnWallText;
        [SerializeField] private TextMeshProUGUI placeOnFloorText;
        /// <summary>
        /// Filled from the IsCarpet entry in ChangeText.
        /// </summary>
        [SerializeField] private TextMeshProUGUI isCarpetText;
        /// <summary>
        /// The three imageUploadText fields all receive the single ImageUpload sentence.
        /// </summary>
        [SerializeField] private TextMeshProUGUI imageUploadText1;
        [SerializeField] private TextMeshProUGUI imageUploadText2;
        [SerializeField] private TextMeshProUGUI imageUploadText3;
        /// <summary>
        /// tilingWallText and tilingFloorText take different keys, TilingWall and TilingFloor,
        /// whose sentences differ only in naming the wall or the floor.
        /// </summary>
        [SerializeField] private TextMeshProUGUI tilingWallText;
        [SerializeField] private TextMeshProUGUI tilingFloorText;
        /// <summary>
        /// The three itemDescriptionText fields all receive the ItemDescription heading.
        /// </summary>
        [SerializeField] private TextMeshProUGUI itemDescriptionText1;
        [SerializeField] private TextMeshProUGUI itemDescriptionText2;
        [SerializeField] private TextMeshProUGUI itemDescriptionText3;
        /// <summary>
        /// The three enterText fields all get the EnterText prompt, which ends in an ellipsis like
        /// the other input hints.
        /// </summary>
        [SerializeField] private TextMeshProUGUI enterText1;
        [SerializeField] private TextMeshProUGUI enterText2;
        [SerializeField] private TextMeshProUGUI enterText3;
        /// <summary>
        /// The three uploadText fields all receive the one Upload word.
        /// </summary>
        [SerializeField] private TextMeshProUGUI uploadText1;
        [SerializeField] private TextMeshProUGUI uploadText2;
        [SerializeField] private TextMeshProUGUI uploadText3;

        /// <summary>
        /// Two-level table: the outer key picks which piece of UI text, the inner key picks the
        /// language. Each inner dictionary in the initializer lists the same twelve languages, and
        /// both lookups in ChangeText use the indexer, so a WorkshopFields key with no entry or a
        /// Language value missing from an inner dictionary throws KeyNotFoundException instead of
        /// falling back to English. A new language therefore needs a line in every inner
        /// dictionary. The field is readonly only as a reference. The table is built once per
        /// component instance when the object is created, and ChangeText never changes it.
        /// </summary>
        private readonly Dictionary<WorkshopFields, Dictionary<Language, string>> _strings = new()
        {
            [WorkshopFields.ExportButton] = new Dictionary<Language, string>
            {
                [Language.English] = "Furniture",
                [Language.German] = "Möbel",
                [Language.Spanish] = "Muebles",
                [Language.French] = "Mobilier",
                [Language.Ukrainian] = "Меблі",
                [Language.Portuguese] = "Móveis",
                [Language.Chinese] = "家具",
                [Language.Japanese] = "家具",
                [Language.Polish] = "Meble",
                [Language.Turkish] = "Mobilya",
                [Language.Swedish] = "Möbel",
                [Language.Italian] = "Mobili"
            },
            [WorkshopFields.ExportWallpaper] = new Dictionary<Language, string>
            {
                [Language.English] = "Wallpapers",
                [Language.German] = "Tapeten",
                [Language.Spanish] = "Fondos de pantalla",
                [Language.French] = "Papier peint",
                [Language.Ukrainian] = "Шпалери",
                [Language.Portuguese] = "Papéis de parede",
                [Language.Chinese] = "壁纸",
                [Language.Japanese] = "壁紙",
                [Language.Polish] = "Tapety",
                [Language.Turkish] = "Duvar Kağıtları",
                [Language.Swedish] = "Bakgrundsbilder",
                [Language.Italian] = "Carta da parati"
            },
            [WorkshopFields.ExportFloor] = new Dictionary<Language, string>
            {
                [Language.English] = "Floor",
                [Language.German] = "Boden",
                [Language.Spanish] = "Piso",
                [Language.French] = "Plancher",
                [Language.Ukrainian] = "Підлога",
                [Language.Portuguese] = "Piso",
                [Language.Chinese] = "地板",
                [Language.Japanese] = "床",
                [Language.Polish] = "Podłoga",
                [Language.Turkish] = "Zemin",
                [Language.Swedish] = "Golv",
                [Language.Italian] = "Pavimento"
            },
            [WorkshopFields.FilePath] = new Dictionary<Language, string>
            {
                [Language.English] = "File path...",
                [Language.German] = "Dateipfad...",
                [Language.Spanish] = "Ruta del archivo...",
                [Language.French] = "Chemin d'accès au fichier...",
                [Language.Ukrainian] = "Шлях до файлу...",
                [Language.Portuguese] = "Caminho do arquivo...",
                [Language.Chinese] = "文件路径...",
                [Language.Japanese] = "ファイルパス...",
                [Language.Polish] = "Ścieżka pliku...",
                [Language.Turkish] = "Dosya yolu...",
                [Language.Swedish] = "Fil Sökväg…",
                [Language.Italian] = "Percorso del file...",
            },
            [WorkshopFields.ItemId] = new Dictionary<Language, string>
            {
                [Language.English] = "Unique material ID...",
                [Language.German] = "Eindeutige Material-ID...",
                [Language.Spanish] = "Identificación única del material...",
                [Language.French] = "ID unique du matériau...",
                [Language.Ukrainian] = "Унікальний ID матеріалу...",
                [Language.Portuguese] = "Identificação exclusiva do material...",
                [Language.Chinese] = "唯一材料编号...",
                [Language.Japanese] = "ユニークな素材ID...",
                [Language.Polish] = "Unikalny identyfikator materiału...",
                [Language.Turkish] = "Benzersiz malzeme kimliği...",
                [Language.Swedish] = "Unikt material-ID...",
                [Language.Italian] = "ID univoco del materiale..."
            },
            [WorkshopFields.WorkshopTitle] = new Dictionary<Language, string>
            {
                [Language.English] = "Workshop Title...",
                [Language.German] = "Name im Workshop...",
                [Language.Spanish] = "Nombre en workshop...",
                [Language.French] = "Nom dans Workshop...",
                [Language.Ukrainian] = "Назва в майстерні...",
                [Language.Portuguese] = "Título do workshop...",
                [Language.Chinese] = "车间标题...",
                [Language.Japanese] = "ワークショップのタイトル",
                [Language.Polish] = "Nazwa warsztatu...",
                [Language.Turkish] = "Atölye Başlığı...",
                [Language.Swedish] = "Verkstadens titel...",
                [Language.Italian] = "Titolo del workshop..."
            },
            [WorkshopFields.PlaceOnTableShelf] = new Dictionary<Language, string>
            {
                [Language.English] = "Can be placed on a Table/Shelf",
                [Language.German] = "Kann auf Tisch/Regal gestellt werden",
                [Language.Spanish] = "Puede colocarse en una mesa o estantería",
                [Language.French] = "Peut être placé sur une table ou une étagère",
                [Language.Ukrainian] = "Можна розмістити на столі/полиці",
                [Language.Portuguese] = "Pode ser colocado em uma mesa/prateleira",
                [Language.Chinese] = "可以放在桌子/架子上",
                [Language.Japanese] = "テーブル/棚に置くことができます",
                [Language.Polish] = "Możliwość umieszczenia na stole/półce", 
                [Language.Turkish] = "Masa/Raf üzerine yerleştirilebilir",
                [Language.Swedish] = "Kan placeras på ett bord/hylla",
                [Language.Italian] = "Può essere posizionato su un tavolo/scaffale"
            },
            [WorkshopFields.PlaceOnFloor] = new Dictionary<Language, string>
            {
                [Language.English] = "Can be placed on the floor",
                [Language.German] = "Kann auf den Boden gestellt werden",
                [Language.Spanish] = "Puede colocarse en el suelo",
                [Language.French] = "Peut être placé sur le sol",
                [Language.Ukrainian] = "Можна розмістити на підлозі",
                [Language.Portuguese] = "Pode ser colocado no chão",
                [Language.Chinese] = "可以放在地板上",
                [Language.Japanese] = "床に置くことができます",
                [Language.Polish] = "Możliwość postawienia na podłodze",
                [Language.Turkish] = "Zemin üzerine yerleştirilebilir",
                [Language.Swedish] = "Kan placeras på golvet",
                [Language.Italian] = "Può essere posizionato sul pavimento"
            },
            [WorkshopFields.PlaceOnWall] = new Dictionary<Language, string>
            {
                [Language.English] = "Can be placed on the wall",
                [Language.German] = "Kann an der Wand angebracht werden",
                [Language.Spanish] = "Puede colocarse en la pared",
                [Language.French] = "Peut être placé sur le mur",
                [Language.Ukrainian] = "Можна розмістити на стіні",
                [Language.Portuguese] = "Pode ser colocado na parede",
                [Language.Chinese] = "可以放在墙上",
                [Language.Japanese] = "壁に掛けることができます",
                [Language.Polish] = "Możliwość umieszczenia na ścianie",
                [Language.Turkish] = "Duvar üzerine yerleştirilebilir",
                [Language.Swedish] = "Kan placeras på väggen",
                [Language.Italian] = "Può essere posizionato sul muro"
            },
            [WorkshopFields.IsCarpet] = new Dictionary<Language, string>
            {
                [Language.English] = "Is Carpet/Mouse pad",
                [Language.German] = "Ist Teppich/Mauspad",
                [Language.Spanish] = "Es alfombra/alfombrilla de ratón",
                [Language.French] = "C'est un tapis / tapis de souris",
                [Language.Ukrainian] = "Килимок/килимок для миші",
                [Language.Portuguese] = "É carpete/almofada de mouse",
                [Language.Chinese] = "它是地毯/鼠标垫",
                [Language.Japanese] = "これはカーペット/マウスパッドです",
                [Language.Polish] = "Czy podkładka pod dywan/mysz",
                [Language.Turkish] = "Halı/Fare pedi mi",
                [Language.Swedish] = "Är matta/musmatta",
                [Language.Italian] = "È un tappeto/tappetino per mouse"
            },
            [WorkshopFields.ImageUpload] = new Dictionary<Language, string>
            {
                [Language.English] = "This image will also be used in the game as an icon!",
                [Language.German] = "Dieses Bild wird auch im Spiel als Ikon verwendet werden!",
                [Language.Spanish] = "Esta imagen también se utilizará en el juego como icono!",
                [Language.French] = "Cette image sera également utilisée dans le jeu comme icône!",
                [Language.Ukrainian] = "Це зображення також буде використовуватися в грі як іконка!",
                [Language.Portuguese] = "Essa imagem também será usada no jogo como um ícone!",
                [Language.Chinese] = "这张图片还将用作游戏中的图标",
                [Language.Japanese] = "この画像はゲーム内でもアイコンとして使用されます",
                [Language.Polish] = "Obraz ten będzie również używany w grze jako ikona!",
                [Language.Turkish] = "Bu görüntü aynı zamanda oyunda bir simge olarak da kullanılacak!",
                [Language.Swedish] = "Den här bilden kommer också att användas i spelet som en ikon!",
                [Language.Italian] = "Questa immagine sarà utilizzata anche nel gioco come icona!"
            },
            [WorkshopFields.TilingWall] = new Dictionary<Language, string>
            {
                [Language.English] = "Adjust the scale so texture looks seamless on the wall!",
                [Language.German] = "Passen Sie den Masssstab an, damit die Textur an der Wand nahtlos aussieht!",
                [Language.Spanish] = "Ajusta la escala para que la textura se vea sin costuras en la pared!",
                [Language.French] = "Ajustez l'échelle pour que la texture soit sans couture sur le mur!",
                [Language.Ukrainian] = "Відрегулюйте масштаб так, щоб текстура виглядала безшовно на стіні!",
                [Language.Portuguese] = "Ajuste a escala para que a textura pareça perfeita na pared",
                [Language.Chinese] = "调整比例尺度, 使墙上的纹理看起来无缝",
                [Language.Japanese] = "壁にテクスチャがシームレスに見えるようにスケールを調整してください",
                [Language.Polish] = "Dostosuj skalę, aby tekstura wyglądała jednolicie na ścianie!",
                [Language.Turkish] = "Dokunun duvarda kusursuz görünmesi için ölçeği ayarlayın!",
                [Language.Swedish] = "Justera skalan så att texturen ser sömlös ut på väggen!",
                [Language.Italian] = "Regola la scala in modo che la texture appaia senza discontinuità sulla parete!"
            },
            [WorkshopFields.TilingFloor] = new Dictionary<Language, string>
            {
                [Language.English] = "Adjust the scale so texture looks seamless on the floor!",
                [Language.German] = "Passen Sie den Massstab an, damit die Textur auf dem Boden nahtlos aussieht!",
                [Language.Spanish] = "Ajusta la escala para que la textura se vea sin costuras en el suelo!",
                [Language.French] = "Ajustez l'échelle pour que la texture soit sans couture sur le sol!",
                [Language.Ukrainian] = "Відрегулюйте масштаб так, щоб текстура виглядала безшовно на підлозі!",
                [Language.Portuguese] = "Ajuste a escala para que a textura pareça perfeita no piso!",
                [Language.Chinese] = "调整比例,使纹理在地板上看起来无缝",
                [Language.Japanese] = "テクスチャが床に無継ぎで見えるようにスケールを調整してください",
                [Language.Polish] = "Dostosuj skalę, aby tekstura wyglądała jednolicie na podłodze!",
                [Language.Turkish] = "Dokunun zeminde kusursuz görünmesi için ölçeği ayarlayın!",
                [Language.Swedish] = "Justera skalan så att texturen ser sömlös ut på golvet!",
                [Language.Italian] = "Regola la scala in modo che la texture appaia senza discontinuità sul pavimento!"
            },
            [WorkshopFields.ItemDescription] = new Dictionary<Language, string>
            {
                [Language.English] = "Object Description",
                [Language.German] = "Beschreibung des Objekts",
                [Language.Spanish] = "Descripción del objeto",
                [Language.French] = "Description de l'objet",
                [Language.Ukrainian] = "Опис предмету",
                [Language.Portuguese] = "Descrição do objeto",
                [Language.Chinese] = "物体描述",
                [Language.Japanese] = "オブジェクトの説明",
                [Language.Polish] = "Opis obiektu",
                [Language.Turkish] = "Nesne Açıklaması",
                [Language.Swedish] = "Objektbeskrivning",
                [Language.Italian] = "Descrizione dell'oggetto"
            },
            [WorkshopFields.EnterText] = new Dictionary<Language, string>
            {
                [Language.English] = "Enter text...",
                [Language.German] = "Text eingeben...",
                [Language.Spanish] = "Introducir texto...",
                [Language.French] = "Entrez le texte...",
                [Language.Ukrainian] = "Введіть текст...",
                [Language.Portuguese] = "Inserir texto...",
                [Language.Chinese] = "请输入文本...",
                [Language.Japanese] = "テキストを入力してください...",
                [Language.Polish] = "Wprowadź tekst...",
                [Language.Turkish] = "Metin girin...",
                [Language.Swedish] = "Skriv text...",
                [Language.Italian] = "Inserisci il testo..."
            },
            [WorkshopFields.Upload] = new Dictionary<Language, string>
            {
                [Language.English] = "Upload",
                [Language.German] = "Hochladen",
                [Language.Spanish] = "Cargar",
                [Language.French] = "Téléverser",
                [Language.Ukrainian] = "Завантажити",
                [Language.Portuguese] = "Carregar",
                [Language.Chinese] = "上传",
                [Language.Japanese] = "アップロード",
                [Language.Polish] = "Przesyłanie",
                [Language.Turkish] = "Yükle",
                [Language.Swedish] = "Ladda upp",
                [Language.Italian] = "Carica"
            }
        };

        /// <summary>
        /// Awake only wires the handler. It does not call ChangeText itself, so the labels keep
        /// whatever text the scene gave them until the first OnLanguageChanged event.
        /// </summary>
        private void Awake()
        {
            // Subscribing here rather than in OnEnable means the handler stays attached while the
            // object is disabled, and it is removed only in OnDestroy. A language change made
            // while the object is inactive still updates the labels.
            LanguageManager.OnLanguageChanged += ChangeText;
        }

        /// <summary>
        /// Event handler with no parameters. It reads LanguageManager.CurrentLanguage on every
        /// lookup instead of receiving the language, so the result depends on that value already
        /// being updated when the event is raised.
        /// </summary>
        private void ChangeText()
        {
            // Worked example: if CurrentLanguage is Language.German, the outer lookup picks the
            // FilePath dictionary and the inner one returns "Dateipfad...", which becomes this
            // label's text. The assignments run top to bottom. If one throws, because a field is
            // unassigned or a language is missing, the labels after it keep their previous
            // language while the ones before it already show the new one.
            filePathText.text = _strings[WorkshopFields.FilePath][LanguageManager.CurrentLanguage];
            // The three title labels each repeat the same two-step lookup. With Language.Spanish,
            // each of them ends up showing "Nombre en workshop...".
            workshopTitleText1.text = _strings[WorkshopFields.WorkshopTitle][LanguageManager.CurrentLanguage];
            workshopTitleText2.text = _strings[WorkshopFields.WorkshopTitle][LanguageManager.CurrentLanguage];
            workshopTitleText3.text = _strings[WorkshopFields.WorkshopTitle][LanguageManager.CurrentLanguage];
            // The three placement checkboxes are updated in table/shelf, wall, floor order, which
            // does not follow the order of the entries in the table. Each line picks its key by
            // name, so the order here has no effect on the result.
            placeOnTableShelfText.text = _strings[WorkshopFields.PlaceOnTableShelf][LanguageManager.CurrentLanguage];
            placeOnWallText.text = _strings[WorkshopFields.PlaceOnWall][LanguageManager.CurrentLanguage];
            placeOnFloorText.text = _strings[WorkshopFields.PlaceOnFloor][LanguageManager.CurrentLanguage];
            // The carpet label uses its own key. With Language.Swedish, it reads "Är
            // matta/musmatta".
            isCarpetText.text = _strings[WorkshopFields.IsCarpet][LanguageManager.CurrentLanguage];
            // All three image upload hints get the same sentence. In Language.Chinese and
            // Language.Japanese that sentence has no closing exclamation mark, unlike the other
            // languages.
            imageUploadText1.text = _strings[WorkshopFields.ImageUpload][LanguageManager.CurrentLanguage];
            imageUploadText2.text = _strings[WorkshopFields.ImageUpload][LanguageManager.CurrentLanguage];
            imageUploadText3.text = _strings[WorkshopFields.ImageUpload][LanguageManager.CurrentLanguage];
            // The wall and floor tiling hints take different keys. With Language.French, these two
            // lines produce sentences ending "sur le mur!" and "sur le sol!" respectively.
            tilingWallText.text = _strings[WorkshopFields.TilingWall][LanguageManager.CurrentLanguage];
            tilingFloorText.text = _strings[WorkshopFields.TilingFloor][LanguageManager.CurrentLanguage];
            // The three description headings receive identical text. With Language.Italian, each
            // reads "Descrizione dell'oggetto".
            itemDescriptionText1.text = _strings[WorkshopFields.ItemDescription][LanguageManager.CurrentLanguage];
            itemDescriptionText2.text = _strings[WorkshopFields.ItemDescription][LanguageManager.CurrentLanguage];
            itemDescriptionText3.text = _strings[WorkshopFields.ItemDescription][LanguageManager.CurrentLanguage];
            
            // The three text-entry prompts are filled from the EnterText entry. With
            // Language.Polish, each shows "Wprowadź tekst...".
            enterText1.text = _strings[WorkshopFields.EnterText][LanguageManager.CurrentLanguage];
            enterText2.text = _strings[WorkshopFields.EnterText][LanguageManager.CurrentLanguage];
            enterText3.text = _strings[WorkshopFields.EnterText][LanguageManager.CurrentLanguage];
            
            // The last three assignments set the upload labels from the Upload entry. With
            // Language.English, all three show "Upload". Because these lines come last, they are
            // the first to be skipped if any earlier assignment throws.
            uploadText1.text = _strings[WorkshopFields.Upload][LanguageManager.CurrentLanguage];
            uploadText2.text = _strings[WorkshopFields.Upload][LanguageManager.CurrentLanguage];
            uploadText3.text = _strings[WorkshopFields.Upload][LanguageManager.CurrentLanguage];
        }

        /// <summary>
        /// Counterpart to Awake. The subscription must be removed before the object goes away, or
        /// the event keeps a reference to this component and later language changes call ChangeText
        /// on a destroyed object whose label references are no longer usable.
        /// </summary>
        private void OnDestroy()
        {
            // Removing a handler with -= is harmless when it is not attached, so this runs
            // correctly even if Awake never ran.
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
