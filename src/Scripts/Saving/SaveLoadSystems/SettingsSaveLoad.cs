/*
 * Gathers settings, some held in static members and some on scene components, into one
 * SettingsSave and pushes them back on load. The three settings components are looked up once in
 * Awake, so they must be in the scene by then, while the promo UI is searched for on every Save
 * and Load.
 */
using System;
using Saving.SaveFiles;
using Steamworks;
using UI.DreamGardenPromo;
using UI.MainMenu.Settings;
using UI.Tips;
using UI.ThemeSwitch;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class SettingsSaveLoad : MonoBehaviour, ISavable
    {
        private GeneralSettings _generalSettings;
        private VideoSettings _videoSettings;
        private ControlsSettings _controlsSettings;
        
        public Type SaveDataType => typeof(SettingsSave);

        private void Awake()
        {
            _generalSettings = FindObjectOfType<GeneralSettings>();
            _videoSettings = FindObjectOfType<VideoSettings>();
            _controlsSettings = FindObjectOfType<ControlsSettings>();
        }

        public void Load(object data)
        {
            if (data == null)
                return;

            SettingsSave save = (SettingsSave)data;

            // Each assignment mirrors a field written in Save; tipsAllowedReset carries
            // TipsManager.TipsAllowed in both directions.
            QualitySettings.vSyncCount = save.vSyncCount;
            TipsManager.TipsAllowed = save.tipsAllowedReset;
            GeneralSettings.hideTallObjects = save.hideTallObjects;
            ThemeSwitchButton.SetTheme(save.currentTheme);
            // Sensitivities are restored through setter methods, while the index options are plain
            // property assignments.
            _controlsSettings.SetSensitivityX(save.sensitivityX);
            _controlsSettings.SetSensitivityY(save.sensitivityY);
            _videoSettings.FPSLimitIndex = save.fpsLimitIndex;
            _generalSettings.AutoSaveOptionIndex = save.autosaveFrequencyIndex;
            _generalSettings.MeasurementOptionIndex = save.measurementsIndex;
            // This requires an active DreamGardenPromoUI in the scene, since FindObjectOfType
            // returns null when none is found.
            FindObjectOfType<DreamGardenPromoUI>().SetPromoShown(save.dreamGardenReleasePromoShown);
        }

        public object Save()
        {
            return new SettingsSave
            {
                vSyncCount = QualitySettings.vSyncCount,
                tipsAllowedReset = TipsManager.TipsAllowed,
                hideTallObjects = GeneralSettings.hideTallObjects,
                currentTheme = ThemeSwitchButton.CurrentTheme,
                sensitivityX = _controlsSettings.GetSensitivityX(),
                sensitivityY = _controlsSettings.GetSensitivityY(),
                fpsLimitIndex = _videoSettings.FPSLimitIndex,
                autosaveFrequencyIndex = _generalSettings.AutoSaveOptionIndex,
                measurementsIndex = _generalSettings.MeasurementOptionIndex,
                dreamGardenReleasePromoShown = FindObjectOfType<DreamGardenPromoUI>().PromoShown,
            };
        }
    }
}
