/*
 * Maps blueprint validation messages to user-facing text in the current language. A nested table
 * holds each message's wording in twelve languages. GetLocalizedText returns the entry for
 * LanguageManager.CurrentLanguage at call time, so the result follows language changes without any
 * event subscription.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Localization
{
    public class BlueprintLocalization : MonoBehaviour
    {
        /// <summary>
        /// Covers three messages: an unclosed room shape, a room smaller than 2x2, and a shape that
        /// is too complex. A message or language missing from the table makes the lookup throw
        /// KeyNotFoundException, so any new BlueprintMessage value needs an entry here with all
        /// twelve languages.
        /// </summary>
        private readonly Dictionary<BluePrint.BlueprintMessage, Dictionary<Language, string>> _strings = new()
        {
            {
                BluePrint.BlueprintMessage.ShapeIsNotClosed, new Dictionary<Language, string>
                {
                    {Language.English, "Shape of the room should be closed"},
                    {Language.German, "Die Form des Raumes sollte geschlossen sein"},
                    {Language.Spanish, "La forma de la habitación debe ser cerrada"},
                    {Language.French, "La forme de la pièce doit être fermée"},
                    {Language.Ukrainian, "Форма кімнати повинна бути закритою"},
                    {Language.Portuguese, "O formato da sala deve ser fechado"},
                    {Language.Chinese, "房间的形状应该是封闭的"},
                    {Language.Japanese, "部屋の形は閉じている必要があります"},
                    {Language.Polish, "Kształt pomieszczenia powinien być zamknięty"},
                    {Language.Turkish, "Odanın şekli kapalı olmalıdır"},
                    {Language.Swedish, "Formen på rummet borde vara stängd"},
                    {Language.Italian, "La forma della stanza dovrebbe essere chiusa"}
                }
            },
            {
                BluePrint.BlueprintMessage.TooSmallRoom, new Dictionary<Language, string>
                {
                    {Language.English, "Room should be at least 2x2"},
                    {Language.German, "Raum sollte mindestens 2x2 sein"},
                    {Language.Spanish, "La sala debe tener al menos 2x2"},
                    {Language.French, "La pièce doit être au moins 2x2"},
                    {Language.Ukrainian, "Кімната повинна бути хоча б 2х2"},
                    {Language.Portuguese, "A sala deve ter pelo menos 2x2"},
                    {Language.Chinese, "房间至少应该是2x2"},
                    {Language.Japanese, "部屋は少なくとも2x2である必要があります"},
                    {Language.Polish, "Pokój powinien mieć co najmniej 2x2"},
                    {Language.Turkish, "Oda en az 2x2 olmalıdır"},
                    {Language.Swedish, "Rummet borde vara minst 2x2"},
                    {Language.Italian, "La stanza dovrebbe essere almeno 2x2"}
                }
            },
            
            {
                BluePrint.BlueprintMessage.PolygonIsTooHard,  new Dictionary<Language, string>
                {
                    {Language.English, "This shape is too complex"},
                    {Language.German, "Diese Form ist zu komplex"},
                    {Language.Spanish, "Esta forma es demasiado compleja"},
                    {Language.French, "Cette forme est trop complexe"},
                    {Language.Ukrainian, "Ця форма занадто складна"},
                    {Language.Portuguese, "Essa forma é muito complexa"},
                    {Language.Chinese, "这个形状太复杂了"},
                    {Language.Japanese, "この形は複雑すぎます"},
                    {Language.Polish, "Ten kształt jest zbyt skomplikowany"},
                    {Language.Turkish, "Bu şekil çok karmaşık"},
                    {Language.Swedish, "Denna form är för komplex"},
                    {Language.Italian, "Questa forma è troppo complessa"}
                }
            }
        };

        /// <summary>
        /// Looks up first by message, then by language. Example: TooSmallRoom with CurrentLanguage
        /// set to French returns "La pièce doit être au moins 2x2". Nothing is cached, so the same
        /// call returns different text after a language switch.
        /// </summary>
        public string GetLocalizedText(BluePrint.BlueprintMessage messageType) => _strings[messageType][LanguageManager.CurrentLanguage];
    }
}
