/*
 * Keeps the on-screen help labels in step with the chosen language. The labels fall into
 * interaction, camera, placing and paint groups. A nested table built for each instance maps each
 * tip key to its text in twelve languages. Awake hooks ChangeText to the LanguageManager
 * language-changed event. Each time that event fires, ChangeText looks up every label's text for
 * LanguageManager.CurrentLanguage and writes it into the matching TextMeshPro field, while
 * OnDestroy removes the hook. ChangeText is private and only reached through that event, so the
 * labels keep whatever text the scene gave them until the event fires at least once after Awake.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Unity creates this MonoBehaviour and calls Awake and OnDestroy on it. The field initializer
    /// for the string table runs for every instance, so each copy of the component in a scene
    /// builds and holds its own table.
    /// </summary>
    public class TipsLocalization : MonoBehaviour
    {
        /// <summary>
        /// Interaction group, filled from the eight Interaction* keys, with the header first. These
        /// fields are assigned in the Inspector. ChangeText writes to each one without a null
        /// check, so an unassigned label throws at its line and stops the assignments after it.
        /// </summary>
        [SerializeField] private TextMeshProUGUI interactionHeader;
        [SerializeField] private TextMeshProUGUI interactionMove;
        [SerializeField] private TextMeshProUGUI interactionDel;
        [SerializeField] private TextMeshProUGUI interactionColor;
        [SerializeField] private TextMeshProUGUI interactionDuplicate;
        [SerializeField] private TextMeshProUGUI interactionUndo;
        [SerializeField] private TextMeshProUGUI interactionRedo;
        [SerializeField] private TextMeshProUGUI interactionCollision;

        /// <summary>
        /// Camera group: one header and three action labels, filled from the four Camera* keys.
        /// </summary>
        [SerializeField] private TextMeshProUGUI cameraHeader;
        [SerializeField] private TextMeshProUGUI cameraMove;
        [SerializeField] private TextMeshProUGUI cameraZoom;
        [SerializeField] private TextMeshProUGUI cameraRotate;

        /// <summary>
        /// Placing group. The placingRotate45 text contains a degree sign, so the font used here
        /// needs that glyph, or TextMeshPro draws a missing-character box.
        /// </summary>
        [SerializeField] private TextMeshProUGUI placingHeader;
        [SerializeField] private TextMeshProUGUI placingPlace;
        [SerializeField] private TextMeshProUGUI placingRotateSmoothly;
        [SerializeField] private TextMeshProUGUI placingRotate45;

        /// <summary>
        /// Paint group: one header and two action labels, filled from PaintHeader, PaintOne and
        /// PaintAll.
        /// </summary>
        [SerializeField] private TextMeshProUGUI paintHeader;
        [SerializeField] private TextMeshProUGUI paintOne;
        [SerializeField] private TextMeshProUGUI paintAll;

        /// <summary>
        /// The outer key picks the tip and the inner key picks the language, and each inner table
        /// lists the same twelve languages. For example, with CurrentLanguage set to German,
        /// ChangeText reads _strings[TipsFields.CameraZoom][Language.German] and sets cameraZoom to
        /// "zum ZOOMEN". The collection initializer calls Add, so a repeated tip key or a repeated
        /// language throws ArgumentException when the component is constructed. A language left out
        /// of an inner table makes ChangeText throw KeyNotFoundException instead. The fonts behind
        /// these labels also need Cyrillic, Chinese and Japanese glyphs, or fallbacks for them.
        /// </summary>
        private readonly Dictionary<TipsFields, Dictionary<Language, string>> _strings = new()
        {
            {
                TipsFields.InteractionHeader, new Dictionary<Language, string>
                {
                    { Language.English, "OBJECT INTERACTION" },
                    { Language.German, "OBJEKT-INTERAKTION" },
                    { Language.Spanish, "INTERACCIÓN DE OBJETOS" },
                    { Language.French, "INTERACTION D'OBJETS" },
                    { Language.Ukrainian, "ВЗАЄМОДІЯ З ОБ'ЄКТОМ" },
                    { Language.Portuguese, "INTERAÇÃO DE OBJETOS" },
                    { Language.Chinese, "对象互动" },
                    { Language.Japanese, "オブジェクトの相互作用" },
                    { Language.Polish, "INTERAKCJA OBIEKTÓW" },
                    { Language.Turkish, "NESNE ETKILEŞIMI" },
                    { Language.Swedish, "INTERAKTION AV OBJEKT" },
                    { Language.Italian, "INTERAZIONE CON GLI OGGETTI" },
                }
            },
            {
                TipsFields.InteractionMove, new Dictionary<Language, string>
                {
                    { Language.English, "to MOVE" },
                    { Language.German, "zum Bewegen" },
                    { Language.Spanish, "para MOVER" },
                    { Language.French, "pour DÉPLACER" },
                    { Language.Ukrainian, "щоб ПЕРЕМІСТИТИ" },
                    { Language.Portuguese, "para MOVER" },
                    { Language.Chinese, "移动" },
                    { Language.Japanese, "動く" },
                    { Language.Polish, "do RUCHU" },
                    { Language.Turkish, "TAŞIMAK için" },
                    { Language.Swedish, "att FLYTTA" },
                    { Language.Italian, "per SPOSTARE" },
                }
            },
            {
                TipsFields.InteractionDel, new Dictionary<Language, string>
                {
                    { Language.English, "to DELETE" },
                    { Language.German, "zum LÖSCHEN" },
                    { Language.Spanish, "para ELIMINAR" },
                    { Language.French, "pour SUPPRIMER" },
                    { Language.Ukrainian, "щоб ВИДАЛИТИ" },
                    { Language.Portuguese, "para DELETE" },
                    { Language.Chinese, "删除" },
                    { Language.Japanese, "削除する" },
                    { Language.Polish, "do DELETE" },
                    { Language.Turkish, "SİLMEK için" },
                    { Language.Swedish, "att RADERA" },
                    { Language.Italian, "per CANCELLARE" },
                }
            },
            {
                TipsFields.InteractionColor, new Dictionary<Language, string>
                {
                    { Language.English, "to pick COLOR" },
                    { Language.German, "um FARBE auszuwählen" },
                    { Language.Spanish, "para elegir COLOR" },
                    { Language.French, "pour choisir COLOR" },
                    { Language.Ukrainian, "щоб обрати КОЛІР" },
                    { Language.Portuguese, "para escolher a COR" },
                    { Language.Chinese, "选择颜色" },
                    { Language.Japanese, "色を選ぶ" },
                    { Language.Polish, "wybrać KOLOR" },
                    { Language.Turkish, "RENK seçmek için" },
                    { Language.Swedish, "för att välja FÄRG" },
                    { Language.Italian, "per scegliere il COLORE" },
                }
            },
            {
                TipsFields.InteractionDuplicate, new Dictionary<Language, string>
                {
                    { Language.English, "to DUPLICATE" },
                    { Language.German, "zum DUPLIKIEREN" },
                    { Language.Spanish, "para DUPLICAR" },
                    { Language.French, "pour DUPLICIER" },
                    { Language.Ukrainian, "щоб ПРОДУБЛЮВАТИ" },
                    { Language.Portuguese, "para DUPLICAR" },
                    { Language.Chinese, "复制" },
                    { Language.Japanese, "複製する" },
                    { Language.Polish, "do DUPLIKOWANIA" },
                    { Language.Turkish, "DUPLICATE etmek için" },
                    { Language.Swedish, "att DUPLICERA" },
                    { Language.Italian, "per DUPLICARE" },
                }
            },
            {
                TipsFields.InteractionUndo, new Dictionary<Language, string>
                {
                    { Language.English, "to UNDO" },
                    { Language.German, "RÜCKGÄNGIG MACHEN" },
                    { Language.Spanish, "para DESHACER" },
                    { Language.French, "pour ANNULER" },
                    { Language.Ukrainian, "щоб ВІДМІНИТИ" },
                    { Language.Portuguese, "para DESFAZER" },
                    { Language.Chinese, "撤销" },
                    { Language.Japanese, "取り消す" },
                    { Language.Polish, "aby COFNĄĆ" },
                    { Language.Turkish, "GERI ALMAK için" },
                    { Language.Swedish, "att ÅNGRA" },
                    { Language.Italian, "per ANNULLARE" },
                }
            },
            {
                TipsFields.InteractionRedo, new Dictionary<Language, string>
                {
                    { Language.English, "to REDO" },
                    { Language.German, "zum WIEDERHOLEN" },
                    { Language.Spanish, "para REHACER" },
                    { Language.French, "à REFAIRE" },
                    { Language.Ukrainian, "щоб ПОВЕРНУТИ" },
                    { Language.Portuguese, "para REFAZER" },
                    { Language.Chinese, "重新做" },
                    { Language.Japanese, "やり直す" },
                    { Language.Polish, "POWTÓRZYĆ" },
                    { Language.Turkish, "YENIDEN YAPMAK için" },
                    { Language.Swedish, "att GÖRA OM" },
                    { Language.Italian, "per RIFARE" },
                }
            },
            {
                TipsFields.InteractionCollision, new Dictionary<Language, string>
                {
                    { Language.English, "to togle COLLISION" },
                    { Language.German, "zum Umschalten von COLLISION" },
                    { Language.Spanish, "para alternar COLISIÓN" },
                    { Language.French, "Pour basculer COLLISION" },
                    { Language.Ukrainian, "щоб перемкнути КОЛІЗІЮ" },
                    { Language.Portuguese, "para alternar COLISÃO" },
                    { Language.Chinese, "切换碰撞" },
                    { Language.Japanese, "衝突判定を切り替える" },
                    { Language.Polish, "Aby przełączać KOLIZJĘ" },
                    { Language.Turkish, "ÇARPIŞMA'yı değiştirmek için" },
                    { Language.Swedish, "För att växla KOLLISION" },
                    { Language.Italian, "Per alternare COLLISIONE" },
                }
            },

            {
                TipsFields.CameraHeader, new Dictionary<Language, string>
                {
                    { Language.English, "CAMERA MOVEMENT" },
                    { Language.German, "KAMERABEWEGUNG" },
                    { Language.Spanish, "MOVIMIENTO DE CÁMARA" },
                    { Language.French, "MOUVEMENT DE CAMÉRA" },
                    { Language.Ukrainian, "РУХ КАМЕРИ" },
                    { Language.Portuguese, "MOVIMENTO DA CÂMERA" },
                    { Language.Chinese, "摄像机移动" },
                    { Language.Japanese, "カメラの動き" },
                    { Language.Polish, "RUCH KAMERY" },
                    { Language.Turkish, "KAMERA HAREKETI" },
                    { Language.Swedish, "KAMERA RÖRELSE" },
                    { Language.Italian, "MOVIMENTO DELLA TELECAMERA" }
                }
            },
            {
                TipsFields.CameraMove, new Dictionary<Language, string>
                {
                    { Language.English, "to MOVE" },
                    { Language.German, "zum BEWEGEN" },
                    { Language.Spanish, "para MOVER" },
                    { Language.French, "pour DÉPLACER" },
                    { Language.Ukrainian, "щоб ПЕРЕМІСТИТИ" },
                    { Language.Portuguese, "para MOVER" },
                    { Language.Chinese, "移动" },
                    { Language.Japanese, "動く" },
                    { Language.Polish, "do RUCHU" },
                    { Language.Turkish, "TAŞIMAK için" },
                    { Language.Swedish, "att FLYTTA" },
                    { Language.Italian, "per SPOSTARE" },
                }
            },
            {
                TipsFields.CameraZoom, new Dictionary<Language, string>
                {
                    { Language.English, "to ZOOM" },
                    { Language.German, "zum ZOOMEN" },
                    { Language.Spanish, "para AMPILIAR" },
                    { Language.French, "pour ZOOMER" },
                    { Language.Ukrainian, "щоб ПРИБЛИЗИТИ" },
                    { Language.Portuguese, "para ZOOM" },
                    { Language.Chinese, "缩放" },
                    { Language.Japanese, "ズームする" },
                    { Language.Polish, "do ZOOM" },
                    { Language.Turkish, "ZOOM için" },
                    { Language.Swedish, "för att ZOOMA" },
                    { Language.Italian, "per eseguire lo ZOOM" },
                }
            },
            {
                TipsFields.CameraRotate, new Dictionary<Language, string>
                {
                    { Language.English, "to ROTATE" },
                    { Language.German, "zum DREHEN" },
                    { Language.Spanish, "para GIRAR" },
                    { Language.French, "pour ROTATION" },
                    { Language.Ukrainian, "щоб ОБЕРТАТИ" },
                    { Language.Portuguese, "para GIRAR" },
                    { Language.Chinese, "旋转" },
                    { Language.Japanese, "回転する" },
                    { Language.Polish, "aby OBRÓCIĆ" },
                    { Language.Turkish, "DÖNÜŞTÜRMEK için" },
                    { Language.Swedish, "att ROTERA" },
                    { Language.Italian, "per RUOTARE" },
                }
            },

            {
                TipsFields.PlacingHeader, new Dictionary<Language, string>
                {
                    { Language.English, "PLACING" },
                    { Language.German, "PLACING" },
                    { Language.Spanish, "COLOCACIÓN" },
                    { Language.French, "PLACAGE" },
                    { Language.Ukrainian, "РОЗМІЩЕННЯ" },
                    { Language.Portuguese, "COLOCAÇÃO" },
                    { Language.Chinese, "放置" },
                    { Language.Japanese, "配置" },
                    { Language.Polish, "PLAKATOWANIE" },
                    { Language.Turkish, "YERLEŞTİRME" },
                    { Language.Swedish, "PLACERING" },
                    { Language.Italian, "POSIZIONAMENTO" },
                }
            },
            {
                TipsFields.PlacingPlace, new Dictionary<Language, string>
                {
                    { Language.English, "to PLACE" },
                    { Language.German, "zum PLATZIEREN" },
                    { Language.Spanish, "para COLOCAR" },
                    { Language.French, "pour PLACER" },
                    { Language.Ukrainian, "щоб РОЗМІСТИТИ" },
                    { Language.Portuguese, "para PLACE" },
                    { Language.Chinese, "放置" },
                    { Language.Japanese, "置く" },
                    { Language.Polish, "do MIEJSCA" },
                    { Language.Turkish, "YERLEŞTİRMEK için" },
                    { Language.Swedish, "att PLACERA" },
                    { Language.Italian, "per POSIZIONARE" },
                }
            },
            {
                TipsFields.PlacingRotateSmoothly, new Dictionary<Language, string>
                {
                    { Language.English, "to ROTATE smoothly" },
                    { Language.German, "zum stufenlosen DREHEN" },
                    { Language.Spanish, "para GIRAR suavemente" },
                    { Language.French, "pour ROTATION en douceur" },
                    { Language.Ukrainian, "для плавного ОБЕРТАННЯ" },
                    { Language.Portuguese, "para GIRAR suavemente" },
                    { Language.Chinese, "平滑旋转" },
                    { Language.Japanese, "スムーズに回転する" },
                    { Language.Polish, "do płynnego OBROTU" },
                    { Language.Turkish, "sorunsuz DÖNMEK için" },
                    { Language.Swedish, "för att ROTERA smidigt" },
                    { Language.Italian, "per RUOTARE dolcemente" },
                }
            },
            {
                TipsFields.PlacingRotate45, new Dictionary<Language, string>
                {
                    { Language.English, "to 45° ROTATE" },
                    { Language.German, "bis 45° DREHEN" },
                    { Language.Spanish, "hasta GIRAR 45°" },
                    { Language.French, "jusqu'à 45° ROTATION" },
                    { Language.Ukrainian, "щоб ОБЕРТАТИ на 45°" },
                    { Language.Portuguese, "para 45° ROTAÇÃO" },
                    { Language.Chinese, "旋转45°" },
                    { Language.Japanese, "45度回転する" },
                    { Language.Polish, "do 45° OBRÓT" },
                    { Language.Turkish, "45°'ye kadar DÖNDÜR" },
                    { Language.Swedish, "till 45° ROTERA" },
                    { Language.Italian, "per RUOTARE a 45°" },
                }
            },

            {
                TipsFields.PaintHeader, new Dictionary<Language, string>
                {
                    { Language.English, "PAINT" },
                    { Language.German, "MALEREI" },
                    { Language.Spanish, "PINTURA" },
                    { Language.French, "PEINTURE" },
                    { Language.Ukrainian, "ФАРБУВАННЯ" },
                    { Language.Portuguese, "PINTURA" },
                    { Language.Chinese, "涂绘" },
                    { Language.Japanese, "塗る" },
                    { Language.Polish, "FARBA" },
                    { Language.Turkish, "BOYA" },
                    { Language.Swedish, "Måla" },
                    { Language.Italian, "VERNICIATURA" },
                }
            },
            {
                TipsFields.PaintOne, new Dictionary<Language, string>
                {
                    { Language.English, "to paint ONE" },
                    { Language.German, "EINEN zu malen" },
                    { Language.Spanish, "pintar UNA" },
                    { Language.French, "pour peindre UN" },
                    { Language.Ukrainian, "щоб пофарбувати ОДНУ стіну/плитку" },
                    { Language.Portuguese, "para pintar UM" },
                    { Language.Chinese, "画一个" },
                    { Language.Japanese, "を1つ描く" },
                    { Language.Polish, "malować JEDEN" },
                    { Language.Turkish, "BİR'i boyamak için" },
                    { Language.Swedish, "att måla EN" },
                    { Language.Italian, "per dipingere UNO" },
                }
            },
            {
                TipsFields.PaintAll, new Dictionary<Language, string>
                {
                    { Language.English, "to paint ALL" },
                    { Language.German, "ALLE zu malen" },
                    { Language.Spanish, "pintar TODO" },
                    { Language.French, "pour peindre TOUS" },
                    { Language.Ukrainian, "щоб пофарбувати ВСІ стіни/плитки" },
                    { Language.Portuguese, "para pintar TUDO" },
                    { Language.Chinese, "绘制所有" },
                    { Language.Japanese, "全ての壁を塗る" },
                    { Language.Polish, "malować WSZYSTKO" },
                    { Language.Turkish, "boyamak için" },
                    { Language.Swedish, "för att måla ALLA" },
                    { Language.Italian, "per dipingere TUTTI" },
                }
            },
            {
                TipsFields.Wallpapers, new Dictionary<Language, string>
                {
                    {Language.English, "Now works the same as Wallpapers!"},
                    {Language.German, "Funktioniert jetzt genauso wie bei Wallpapers!"},
                    {Language.Spanish, "Ahora funciona igual que Fondos de pantalla!"},
                    {Language.French, "Fonctionne désormais de la même manière que les fonds d'écran!"},
                    {Language.Ukrainian, "Тепер працює так само, як Шпалери!"},
                    {Language.Portuguese, "Agora funciona da mesma forma que os papéis de parede!"},
                    {Language.Chinese, "现在可与壁纸一样使用!"},
                    {Language.Japanese, "壁紙と同じように使えるようになった!"},
                    {Language.Polish, "Teraz działa tak samo jak tapety!"},
                    {Language.Turkish, "Artık Duvar Kağıtları ile aynı şekilde çalışıyor!"},
                    {Language.Swedish, "Fungerar nu på samma sätt som bakgrundsbilder!"},
                    {Language.Italian, "Ora funziona come gli sfondi!"}
                }
            }
        };

        /// <summary>
        /// Awake runs once, the first time the GameObject becomes active. If the object starts
        /// inactive, it does not receive language changes raised before that first activation.
        /// </summary>
        private void Awake()
        {
            // The handler goes onto an event reached through the LanguageManager type, so the
            // event keeps a reference to this component until OnDestroy removes it. Subscribing
            // here rather than in OnEnable keeps the handler attached while the object is
            // disabled, so hidden tip panels still get updated.
            LanguageManager.OnLanguageChanged += ChangeText;
        }

        /// <summary>
        /// Reads LanguageManager.CurrentLanguage afresh on every line, so all labels end up in the
        /// language current at the time of the call. It does not use any argument from the event.
        /// Each label's text comes from two dictionary lookups: first the tip key, then the
        /// language.
        /// </summary>
        private void ChangeText()
        {
            // Both indexers throw KeyNotFoundException on a missing key. A failure on any line
            // leaves the labels above it updated and those below it unchanged.
            interactionHeader.text = _strings[TipsFields.InteractionHeader][LanguageManager.CurrentLanguage];
            interactionMove.text = _strings[TipsFields.InteractionMove][LanguageManager.CurrentLanguage];
            interactionDel.text = _strings[TipsFields.InteractionDel][LanguageManager.CurrentLanguage];
            interactionColor.text = _strings[TipsFields.InteractionColor][LanguageManager.CurrentLanguage];
            interactionDuplicate.text = _strings[TipsFields.InteractionDuplicate][LanguageManager.CurrentLanguage];
            interactionUndo.text = _strings[TipsFields.InteractionUndo][LanguageManager.CurrentLanguage];
            interactionRedo.text = _strings[TipsFields.InteractionRedo][LanguageManager.CurrentLanguage];
            interactionCollision.text = _strings[TipsFields.InteractionCollision][LanguageManager.CurrentLanguage];

            // CameraMove has its own entry rather than reusing InteractionMove, so the two labels
            // can differ. The German texts already do: "zum BEWEGEN" here against "zum Bewegen"
            // for interaction.
            cameraHeader.text = _strings[TipsFields.CameraHeader][LanguageManager.CurrentLanguage];
            cameraMove.text = _strings[TipsFields.CameraMove][LanguageManager.CurrentLanguage];
            cameraZoom.text = _strings[TipsFields.CameraZoom][LanguageManager.CurrentLanguage];
            cameraRotate.text = _strings[TipsFields.CameraRotate][LanguageManager.CurrentLanguage];

            // PlacingHeader and PlacingPlace are separate keys even where their text matches. In
            // Chinese both lookups return 放置, and the two labels show the same text.
            placingHeader.text = _strings[TipsFields.PlacingHeader][LanguageManager.CurrentLanguage];
            placingPlace.text = _strings[TipsFields.PlacingPlace][LanguageManager.CurrentLanguage];
            placingRotateSmoothly.text = _strings[TipsFields.PlacingRotateSmoothly][LanguageManager.CurrentLanguage];
            placingRotate45.text = _strings[TipsFields.PlacingRotate45][LanguageManager.CurrentLanguage];

            // Text length varies a lot between languages here. English "to paint ONE" is 12
            // characters, while the Ukrainian entry "щоб пофарбувати ОДНУ стіну/плитку" is 33, so
            // these labels need room or auto-sizing for the longest entry.
            paintHeader.text = _strings[TipsFields.PaintHeader][LanguageManager.CurrentLanguage];
            paintOne.text = _strings[TipsFields.PaintOne][LanguageManager.CurrentLanguage];
            paintAll.text = _strings[TipsFields.PaintAll][LanguageManager.CurrentLanguage];
        }

        /// <summary>
        /// Unity calls OnDestroy only for objects that were active, which are the ones whose Awake
        /// ran, so this removal matches the earlier subscription.
        /// </summary>
        private void OnDestroy()
        {
            // Without this removal, the event would keep a delegate to a destroyed component. The
            // next language change would then call ChangeText, which would touch destroyed label
            // objects and throw.
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
