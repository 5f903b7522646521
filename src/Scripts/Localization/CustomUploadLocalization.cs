/*
 * Keeps nine upload-screen labels in the player's chosen language. A nested table maps each
 * CustomUploadFields key to one string per language. When LanguageManager raises
 * OnLanguageChanged, ChangeText reads LanguageManager.CurrentLanguage and writes the matching
 * string into every label. The component subscribes in Awake and unsubscribes in OnDestroy, so it
 * reacts only to language changes made while it exists; until the first such change the labels
 * keep the text they had in the scene. Two pairs of labels share one key each, so each pair always
 * shows the same string.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// Assign all nine label fields in the Inspector; ChangeText writes to each one without a null
    /// check, so an empty slot throws NullReferenceException and stops the labels after it from
    /// updating.
    /// </summary>
    public class CustomUploadLocalization : MonoBehaviour
    {
        /// <summary>
        /// These three labels take the Model, Wallpaper and Floor entries in that order; the
        /// pairing of field to key is made only in ChangeText.
        /// </summary>
        [SerializeField] private TextMeshProUGUI customModelsUpload;
        [SerializeField] private TextMeshProUGUI customWallpapersUpload;
        [SerializeField] private TextMeshProUGUI customFloorsUpload;
        /// <summary>
        /// imageUpload1 and imageUpload2 both receive the ImageUpload entry, as there is no
        /// separate key per label, so editing that entry changes both.
        /// </summary>
        [SerializeField] private TextMeshProUGUI imageUpload1;
        [SerializeField] private TextMeshProUGUI imageUpload2;
        /// <summary>
        /// tilingWallpapers takes TilingWall and tilingFloor takes TilingFloor; the two messages
        /// differ only in the surface they name.
        /// </summary>
        [SerializeField] private TextMeshProUGUI tilingWallpapers;
        [SerializeField] private TextMeshProUGUI tilingFloor;
        /// <summary>
        /// confirm1 and confirm2 both show the Confirm entry, the same way the two image labels
        /// share ImageUpload.
        /// </summary>
        [SerializeField] private TextMeshProUGUI confirm1;
        [SerializeField] private TextMeshProUGUI confirm2;
        
        /// <summary>
        /// The outer key is the UI field and the inner key is the language, so a lookup is two
        /// indexer steps: for example, [CustomUploadFields.Confirm][Language.German] gives
        /// "Bestätigen". Every key here lists the same twelve languages, and a language value
        /// without an entry makes the inner indexer throw KeyNotFoundException. The table is built
        /// for each instance; readonly only stops the field from being reassigned, not the
        /// dictionaries from being edited.
        /// </summary>
        private readonly Dictionary<CustomUploadFields, Dictionary<Language, string>> _strings = new()
        {
            {
                CustomUploadFields.Model, new()
                {
                    {Language.English, "Furniture Upload"},
                    {Language.German, "Möbel-Upload"},
                    {Language.Spanish, "Subida de muebles"},
                    {Language.French, "Téléversement de meubles"},
                    {Language.Ukrainian, "Завантаження меблів"},
                    {Language.Portuguese, "Carregamento de móveis"},
                    {Language.Chinese, "家具上传"},
                    {Language.Japanese, "家具のアップロード"},
                    {Language.Polish, "Przesyłanie mebli"},
                    {Language.Turkish, "Mobilya yükleme"},
                    {Language.Swedish, "Möbeluppladdning"},
                    {Language.Italian, "Caricamento di mobili"}
                }
            },
            {
                CustomUploadFields.Wallpaper, new()
                {
                    {Language.English, "Custom Wallpaper Upload"},
                    {Language.German, "Benutzerdefiniertes Wallpaper-Upload"},
                    {Language.Spanish, "Subida de fondos de pantalla personalizados"},
                    {Language.French, "Téléversement de fonds d’écran personnalisés"},
                    {Language.Ukrainian, "Завантаження користувацьких шпалер"},
                    {Language.Portuguese, "Carregamento de papéis de parede personalizados"},
                    {Language.Chinese, "自定义壁纸上传"},
                    {Language.Japanese, "カスタム壁紙のアップロード"},
                    {Language.Polish, "Przesyłanie niestandardowych tapet"},
                    {Language.Turkish, "Özel duvar kâğıdı yükleme"},
                    {Language.Swedish, "Anpassad tapetuppladdning"},
                    {Language.Italian, "Caricamento di sfondi personalizzati"}
                }
            },
            {
                CustomUploadFields.Floor, new()
                {
                    {Language.English, "Custom Floor Upload"},
                    {Language.German, "Benutzerdefinierter Boden-Upload"},
                    {Language.Spanish, "Subida de suelos personalizados"},
                    {Language.French, "Téléversement de sols personnalisés"},
                    {Language.Ukrainian, "Завантаження користувацької підлоги"},
                    {Language.Portuguese, "Carregamento de pisos personalizados"},
                    {Language.Chinese, "自定义地板上传"},
                    {Language.Japanese, "カスタム床のアップロード"},
                    {Language.Polish, "Przesyłanie niestandardowych podłóg"},
                    {Language.Turkish, "Özel zemin yükleme"},
                    {Language.Swedish, "Anpassad golvuppladdning"},
                    {Language.Italian, "Caricamento di pavimenti personalizzati"}
                }
            },
            {
                CustomUploadFields.ImageUpload, new()
                {
                    {Language.English, "This image will also be used in the game as an icon!"},
                    {Language.German, "Dieses Bild wird auch im Spiel als Ikon verwendet werden!"},
                    {Language.Spanish, "Esta imagen también se utilizará en el juego como icono!"},
                    {Language.French, "Cette image sera également utilisée dans le jeu comme icône!"},
                    {Language.Ukrainian, "Це зображення також буде використовуватися в грі як іконка!"},
                    {Language.Portuguese, "Essa imagem também será usada no jogo como um ícone!"},
                    {Language.Chinese, "这张图片还将用作游戏中的图标"},
                    {Language.Japanese, "この画像はゲーム内でもアイコンとして使用されます"},
                    {Language.Polish, "Obraz ten będzie również używany w grze jako ikona!"},
                    {Language.Turkish, "Bu görüntü aynı zamanda oyunda bir simge olarak da kullanılacak!"},
                    {Language.Swedish, "Den här bilden kommer också att användas i spelet som en ikon!"},
                    {Language.Italian, "Questa immagine sarà utilizzata anche nel gioco come icona!"}
                }
            },
            {
                CustomUploadFields.TilingWall, new()
                {
                    {Language.English, "Adjust the scale so texture looks seamless on the wall!"},
                    {Language.German, "Passen Sie den Masssstab an, damit die Textur an der Wand nahtlos aussieht!"},
                    {Language.Spanish, "Ajusta la escala para que la textura se vea sin costuras en la pared!"},
                    {Language.French, "Ajustez l'échelle pour que la texture soit sans couture sur le mur!"},
                    {Language.Ukrainian, "Відрегулюйте масштаб так, щоб текстура виглядала безшовно на стіні!"},
                    {Language.Portuguese, "Ajuste a escala para que a textura pareça perfeita na pared"},
                    {Language.Chinese, "调整比例尺度, 使墙上的纹理看起来无缝"},
                    {Language.Japanese, "壁にテクスチャがシームレスに見えるようにスケールを調整してください"},
                    {Language.Polish, "Dostosuj skalę, aby tekstura wyglądała jednolicie na ścianie!"},
                    {Language.Turkish, "Dokunun duvarda kusursuz görünmesi için ölçeği ayarlayın!"},
                    {Language.Swedish, "Justera skalan så att texturen ser sömlös ut på väggen!"},
                    {Language.Italian, "Regola la scala in modo che la texture appaia senza discontinuità sulla parete!"}
                }
            },
            {
                CustomUploadFields.TilingFloor, new()
                {
                    {Language.English, "Adjust the scale so texture looks seamless on the floor!"},
                    {Language.German, "Passen Sie den Massstab an, damit die Textur auf dem Boden nahtlos aussieht!"},
                    {Language.Spanish, "Ajusta la escala para que la textura se vea sin costuras en el suelo!"},
                    {Language.French, "Ajustez l'échelle pour que la texture soit sans couture sur le sol!"},
                    {Language.Ukrainian, "Відрегулюйте масштаб так, щоб текстура виглядала безшовно на підлозі!"},
                    {Language.Portuguese, "Ajuste a escala para que a textura pareça perfeita no piso!"},
                    {Language.Chinese, "调整比例,使纹理在地板上看起来无缝"},
                    {Language.Japanese, "テクスチャが床に無継ぎで見えるようにスケールを調整してください"},
                    {Language.Polish, "Dostosuj skalę, aby tekstura wyglądała jednolicie na podłodze!"},
                    {Language.Turkish, "Dokunun zeminde kusursuz görünmesi için ölçeği ayarlayın!"},
                    {Language.Swedish, "Justera skalan så att texturen ser sömlös ut på golvet!"},
                    {Language.Italian, "Regola la scala in modo che la texture appaia senza discontinuità sul pavimento!"}
                }
            },
            {
                CustomUploadFields.Confirm, new()
                {
                    {Language.English, "Confirm"},
                    {Language.German, "Bestätigen"},
                    {Language.Spanish, "Confirmar"},
                    {Language.French, "Confirmer"},
                    {Language.Ukrainian, "Підтвердити"},
                    {Language.Portuguese, "Confirmar"},
                    {Language.Chinese, "确认"},
                    {Language.Japanese, "確定"},
                    {Language.Polish, "Potwierdź"},
                    {Language.Turkish, "Onayla"},
                    {Language.Swedish, "Bekräfta"},
                    {Language.Italian, "Conferma"}
                }
            }
        };
        
        /// <summary>
        /// Nothing here reads the language until the event fires, so a CurrentLanguage assignment
        /// made before this Awake runs is never seen by this component.
        /// </summary>
        private void Awake()
        {
            // The event is static, so it keeps a reference to this component until OnDestroy
            // removes the handler.
            LanguageManager.OnLanguageChanged += ChangeText;
        }
        
        /// <summary>
        /// Runs once per OnLanguageChanged invocation, which LanguageManager raises on every
        /// CurrentLanguage assignment, even when the value does not change. Each line reads
        /// CurrentLanguage afresh, so all nine labels show the value in effect at call time.
        /// </summary>
        private void ChangeText()
        {
            // If a lookup throws partway through, the labels above it already have the new text
            // and those below keep the old text.
            customModelsUpload.text = _strings[CustomUploadFields.Model][LanguageManager.CurrentLanguage];
            customWallpapersUpload.text = _strings[CustomUploadFields.Wallpaper][LanguageManager.CurrentLanguage];
            customFloorsUpload.text = _strings[CustomUploadFields.Floor][LanguageManager.CurrentLanguage];
            imageUpload1.text = _strings[CustomUploadFields.ImageUpload][LanguageManager.CurrentLanguage];
            imageUpload2.text = _strings[CustomUploadFields.ImageUpload][LanguageManager.CurrentLanguage];
            tilingWallpapers.text = _strings[CustomUploadFields.TilingWall][LanguageManager.CurrentLanguage];
            tilingFloor.text = _strings[CustomUploadFields.TilingFloor][LanguageManager.CurrentLanguage];
            confirm1.text = _strings[CustomUploadFields.Confirm][LanguageManager.CurrentLanguage];
            confirm2.text = _strings[CustomUploadFields.Confirm][LanguageManager.CurrentLanguage];
        }

        /// <summary>
        /// Without this removal, the static event would keep calling ChangeText on a destroyed
        /// component and write to labels that no longer exist.
        /// </summary>
        private void OnDestroy()
        {
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
