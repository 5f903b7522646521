/*
 * Fills the blueprint confirmation dialog's yes, no and "are you sure" labels and its two delete
 * warnings with text in the current language. Each label's strings sit in a nested table keyed
 * first by field and then by language. Whenever LanguageManager raises OnLanguageChanged,
 * ChangeText looks up every field for LanguageManager.CurrentLanguage and writes it into its
 * label. The texts are set only when that event fires, not in Awake.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class BluePrintConfirmationLocalization : MonoBehaviour
    {
        /// <summary>
        /// Short answer and question labels of the dialog.
        /// </summary>
        [SerializeField] private TextMeshProUGUI yesText;
        [SerializeField] private TextMeshProUGUI noText;
        [SerializeField] private TextMeshProUGUI sureText;
        
        /// <summary>
        /// Warning labels, one for each kind of deletion the dialog confirms. DeleteAll also
        /// mentions blueprint lines, while DeleteFurniture mentions only furniture.
        /// </summary>
        [SerializeField] private TextMeshProUGUI deleteAllText;
        [SerializeField] private TextMeshProUGUI deleteFurnitureText;
        
        
        /// <summary>
        /// The outer key is the dialog field and the inner key the language; every field lists the
        /// same twelve languages. Adding a language means adding an entry to each of the five inner
        /// tables, because a missing field and language pair makes the lookup in ChangeText throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<BlueprintConfirmationFields, Dictionary<Language, string>> _strings = new()
        {
            {
                BlueprintConfirmationFields.Yes, new Dictionary<Language, string>()
                {
                    {Language.English, "Yes"},
                    {Language.German, "Ja"},
                    {Language.Spanish, "Sí"},
                    {Language.French, "Oui"},
                    {Language.Ukrainian, "Так"},
                    {Language.Portuguese, "Sim"},
                    {Language.Chinese, "是"},
                    {Language.Japanese, "はい"},
                    {Language.Polish, "Tak"},
                    {Language.Turkish, "Evet"},
                    {Language.Swedish, "Ja"},
                    {Language.Italian, "Sì"}
                }
            },
            
            {
                BlueprintConfirmationFields.No, new Dictionary<Language, string>()
                {
                    {Language.English, "No"},
                    {Language.German, "Nein"},
                    {Language.Spanish, "No"},
                    {Language.French, "Non"},
                    {Language.Ukrainian, "Ні"},
                    {Language.Portuguese, "Não"},
                    {Language.Chinese, "不"},
                    {Language.Japanese, "いいえ"},
                    {Language.Polish, "Nie"},
                    {Language.Turkish, "Hayır"},
                    {Language.Swedish, "Nej"},
                    {Language.Italian, "No"}
                }
            },

            {
                BlueprintConfirmationFields.Sure, new Dictionary<Language, string>()
                {
                    {Language.English, "Are you sure?"},
                    {Language.German, "Bist du sicher?"},
                    {Language.Spanish, "¿Estás seguro?"},
                    {Language.French, "Êtes-vous sûr?"},
                    {Language.Ukrainian, "Ви впевнені?"},
                    {Language.Portuguese, "Tem certeza?"},
                    {Language.Chinese, "你确定吗?"},
                    {Language.Japanese, "よろしいですか?"},
                    {Language.Polish, "Jesteś pewien?"},
                    {Language.Turkish, "Emin misin?"},
                    {Language.Swedish, "Är ni säkra?"},
                    {Language.Italian, "Sei sicuro?"},
                }
            },
            
            {
                BlueprintConfirmationFields.DeleteAll, new Dictionary<Language, string>()
                {
                    {Language.English, "All furniture in your room and all lines on the blueprint will be removed"},
                    {Language.German, "Alle Möbel in Ihrem Zimmer und alle Linien auf dem Bauplan werden entfernt"},
                    {Language.Spanish, "Todos los muebles de tu habitación y todas las líneas del plano serán eliminadas"},
                    {Language.French, "Tous les meubles de votre chambre et toutes les lignes du plan seront supprimées"},
                    {Language.Ukrainian, "Усі меблі у вашій кімнаті та всі лінії на кресленні будуть видалені"},
                    {Language.Portuguese, "Todos os móveis do seu quarto e todas as linhas do projeto serão removidos"},
                    {Language.Chinese, "您房间内的所有家具和蓝图上的所有线都将被删除"},
                    {Language.Japanese, "部屋のすべての家具と設計図のすべての線が削除されます"},
                    {Language.Polish, "Wszystkie meble w twoim pokoju i wszystkie linie planu zostaną usunięte"},
                    {Language.Turkish, "Odanızdaki tüm mobilyalar ve plandaki tüm çizgiler kaldırılacak"},
                    {Language.Swedish, "Alla möbler i ditt rum och alla linjer i planritningen kommer att tas bort"},
                    {Language.Italian, "Tutti i mobili nella tua stanza e tutte le linee del progetto verranno rimossi"}
                }
            },
            
            {
                BlueprintConfirmationFields.DeleteFurniture, new Dictionary<Language, string>()
                {
                    {Language.English, "All furniture in your room will be removed"},
                    {Language.German, "Alle Möbel in Ihrem Zimmer werden entfernt"},
                    {Language.Spanish, "Todos los muebles de tu habitación serán eliminados"},
                    {Language.French, "Tous les meubles de votre chambre seront supprimés"},
                    {Language.Ukrainian, "Усі меблі у вашій кімнаті будуть видалені"},
                    {Language.Portuguese, "Todos os móveis do seu quarto serão removidos"},
                    {Language.Chinese, "您房间内的所有家具都将被删除"},
                    {Language.Japanese, "部屋のすべての家具が削除されます"},
                    {Language.Polish, "Wszystkie meble w twoim pokoju zostaną usunięte"},
                    {Language.Turkish, "Odanızdaki tüm mobilyalar kaldırılacak"},
                    {Language.Swedish, "Alla möbler i ditt rum kommer att tas bort"},
                    {Language.Italian, "Tutti i mobili nella tua stanza verranno rimossi"}
                }
            }
        };
        
        /// <summary>
        /// Subscribes in Awake rather than OnEnable, so the labels keep updating while the
        /// component is disabled.
        /// </summary>
        private void Awake() => LanguageManager.OnLanguageChanged += ChangeText;

        /// <summary>
        /// Makes five lookups, one per label, all against the same current language. The first
        /// missing pair throws and leaves the remaining labels with their old text.
        /// </summary>
        private void ChangeText()
        {
            // Example: with CurrentLanguage set to German, the yes label becomes "Ja" and the no
            // label becomes "Nein".
            yesText.text = _strings[BlueprintConfirmationFields.Yes][LanguageManager.CurrentLanguage];
            noText.text = _strings[BlueprintConfirmationFields.No][LanguageManager.CurrentLanguage];
            sureText.text = _strings[BlueprintConfirmationFields.Sure][LanguageManager.CurrentLanguage];
            
            // Reads CurrentLanguage again for each label; the handler does not take the language
            // as an argument.
            deleteAllText.text = _strings[BlueprintConfirmationFields.DeleteAll][LanguageManager.CurrentLanguage];
            deleteFurnitureText.text = _strings[BlueprintConfirmationFields.DeleteFurniture][LanguageManager.CurrentLanguage];
        }

        /// <summary>
        /// Removes the handler so the static event keeps no reference to a destroyed component.
        /// </summary>
        private void OnDestroy() => LanguageManager.OnLanguageChanged -= ChangeText;
    }
}
