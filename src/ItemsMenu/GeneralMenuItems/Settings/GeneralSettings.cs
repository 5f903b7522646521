/*
 * Drives the general settings panel: language, tips, hiding tall objects, autosave frequency and
 * measurement units. Each arrow-button setting is an index property whose setter clamps the value
 * to its list, writes the label and pushes the choice to the matching system, so pressing past
 * either end stays on the first or last entry. Awake looks up SaveManager and
 * ItemRealWorldSizeConverter before setting the starting autosave and measurement indices, because
 * those setters call into them. When SaveManager reports a loaded game, the language and the two
 * toggles are refreshed from the loaded values.
 */
using System;
using System.Collections.Generic;
using ItemSize;
using Localization;
using Saving;
using TMPro;
using UI.Tips;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu.Settings
{
    public class GeneralSettings:MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI languageText;
        [SerializeField] private Button nextLanguage;
        [SerializeField] private Button previousLanguage;
    
        /// <summary>
        /// _languages and _languagesText are read at the same index, so an entry added to one must
        /// be added at the same position in the other.
        /// </summary>
        private readonly List<Language> _languages = new List<Language>
        {
            Language.English,
            Language.German,
            Language.Spanish,
            Language.French,
            Language.Ukrainian,
            Language.Portuguese,
            Language.Chinese,
            Language.Japanese,
            Language.Polish,
            Language.Turkish,
            Language.Swedish,
            Language.Italian,
        };
        
        private readonly List<string> _languagesText = new List<string>
        {
            "English",
            "Deutsch",
            "Español",
            "Français",
            "Українська",
            "Português",
            "简体中文",
            "日本語",
            "Polski",
            "Türkçe",
            "Svenska",
            "Italiano"
        };

        private int _languageIndex;
        
        private int LanguageIndex
        {
            get => _languageIndex;
            set
            {
                // Clamping, not wrapping: from Italian at index 11, Next gives 12, which clamps
                // back to 11.
                _languageIndex = Mathf.Clamp(value, 0, _languages.Count - 1);
            
                //Set UI
                languageText.text = _languagesText[_languageIndex];
                //Logic
                LanguageManager.CurrentLanguage = _languages[_languageIndex];
            }
        }
        [SerializeField] private Toggle tipsToggle;
    
        /// <summary>
        /// Static, so the value is shared by every instance and can be read without a reference to
        /// this component.
        /// </summary>
        public static bool hideTallObjects = true;
        [SerializeField] private Toggle hideTallObjectsToggle; 
        
        public static event Action<bool> OnHideTallObjectsPressed;
        
        [SerializeField] private TextMeshProUGUI autosaveText;
        [SerializeField] private Button nextAutoSaveOption;
        [SerializeField] private Button previousAutoSaveOption;
        [SerializeField] private List<AutoSaveOption> autosaveOptions;
    

        private int _autoSaveOptionIndex;

        public int AutoSaveOptionIndex
        {
            get => _autoSaveOptionIndex;
            set
            {
                // autosaveOptions must hold at least one entry for the lookup below to find one.
                _autoSaveOptionIndex = Mathf.Clamp(value, 0, autosaveOptions.Count - 1);
                AutoSaveOption option = autosaveOptions[_autoSaveOptionIndex];
                //Set UI
                autosaveText.text = option.displayText;
                //Set Logic
                _saveManager.SetAutoSaveFrequency(option.time);
            }
        }
        
        
        [SerializeField] private TextMeshProUGUI measurementsText;
        [SerializeField] private Button nextMeasurementsOption;
        [SerializeField] private Button previousMeasurementsOption;
        [SerializeField] private List<MeasurementUnits> measurementOptions;
        
        private ItemRealWorldSizeConverter _itemRealWorldSizeConverter;
        private int _measurementOptionIndex;

        public int MeasurementOptionIndex
        {
            get => _measurementOptionIndex;
            set
            {
                _measurementOptionIndex = Mathf.Clamp(value, 0, measurementOptions.Count - 1);
                MeasurementUnits option = measurementOptions[_measurementOptionIndex];
                //Set UI
                measurementsText.text = option.ToString();
                //Set Logic
                _itemRealWorldSizeConverter.SetMeasurementUnits(option);
            }
        }
        
        private SaveManager _saveManager;
        private void Awake()
        {
            _saveManager = FindObjectOfType<SaveManager>();
            _itemRealWorldSizeConverter = FindObjectOfType<ItemRealWorldSizeConverter>();
    
            nextLanguage.onClick.AddListener(SelectNextLanguage);
            previousLanguage.onClick.AddListener(SelectPreviousLanguage);
            
            tipsToggle.onValueChanged.AddListener(SetTips);
            hideTallObjectsToggle.onValueChanged.AddListener(SetHideTallObjects);
            
            nextAutoSaveOption.onClick.AddListener(SetNextAutoSaveOption);
            previousAutoSaveOption.onClick.AddListener(SetPreviousAutoSaveOption);
            
            nextMeasurementsOption.onClick.AddListener(SetNextMeasurementOption);
            previousMeasurementsOption.onClick.AddListener(SetPreviousMeasurementOption);

            // Starts on the third autosave option, or on the last one if the list is shorter; this
            // must follow the FindObjectOfType calls because the setter uses _saveManager.
            AutoSaveOptionIndex = 2;
            MeasurementOptionIndex = 0;
            
            SaveManager.OnGameLoaded += SetSettingsValuesFromLoad;
        }

        private void SetSettingsValuesFromLoad()
        {
            // The cast selects the right entry only when the enum's numeric values follow the
            // order of _languages.
            LanguageIndex = (int)LanguageManager.CurrentLanguage;
            tipsToggle.isOn = TipsManager.TipsAllowed;
            // Changing isOn raises the toggle's onValueChanged, so a loaded value that differs
            // also raises OnHideTallObjectsPressed through SetHideTallObjects.
            hideTallObjectsToggle.isOn = hideTallObjects;
        }

        private void SelectNextLanguage()
        {
            LanguageIndex++;
        }
        
        private void SelectPreviousLanguage()
        {
            LanguageIndex--;
        }

        private void SetTips(bool isOn)
        {
            TipsManager.TipsAllowed = isOn;
        }

        private void SetHideTallObjects(bool isOn)
        {
            // The event fires before hideTallObjects is updated, so a handler reading the static
            // field still sees the previous value.
            OnHideTallObjectsPressed?.Invoke(isOn);
            hideTallObjects = isOn;
        }

        private void SetNextAutoSaveOption()
        {
            AutoSaveOptionIndex++;
        }
        
        private void SetPreviousAutoSaveOption()
        {
            AutoSaveOptionIndex--;
        }

        private void SetNextMeasurementOption() => MeasurementOptionIndex++;
        private void SetPreviousMeasurementOption() => MeasurementOptionIndex--;
    }
}
