/*
 * Shows the custom weather header in the current language. The component subscribes to
 * LanguageManager.OnLanguageChanged in Awake, rewrites the header from a one-entry table on each
 * change, and unsubscribes in OnDestroy.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Localization
{
    public class CustomWeatherLocalization : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI header;

        /// <summary>
        /// The table is keyed by CustomLightFields and its only key, CustomWeather, lists twelve
        /// languages; any other language value throws KeyNotFoundException in ChangeText.
        /// </summary>
        private readonly Dictionary<CustomLightFields, Dictionary<Language, string>> _strings = new()
        {
            {
                CustomLightFields.CustomWeather, new()
                {
                    {Language.English, "Custom Weather"},
                    {Language.German, "Benutzerdefiniertes Wetter"},
                    {Language.Spanish, "Clima Personalizado"},
                    {Language.French, "Météo Personnalisée"},
                    {Language.Ukrainian, "Власна погода"},
                    {Language.Portuguese, "Clima Personalizado"},
                    {Language.Chinese, "定制天气"},
                    {Language.Japanese, "天候のカスタマイズ"},
                    {Language.Polish, "Niestandardowa Pogoda"},
                    {Language.Turkish, "Özel Hava Durumu"},
                    {Language.Swedish, "Anpassat Väder"},
                    {Language.Italian, "Meteo Personalizzato"}
                }
            }
        };

        private void Awake()
        {
            LanguageManager.OnLanguageChanged += ChangeText;
        }
    
        /// <summary>
        /// The header keeps its scene text until the first language change after Awake.
        /// </summary>
        private void ChangeText()
        {
            header.text = _strings[CustomLightFields.CustomWeather][LanguageManager.CurrentLanguage];
        }

        private void OnDestroy()
        {
            LanguageManager.OnLanguageChanged -= ChangeText;
        }
    }
}
