/*
 * Runs the video settings panel: the resolution dropdown, the fullscreen and VSync toggles, and a
 * frame-rate limit chosen with arrow buttons. Awake wires the listeners, fills the dropdown, turns
 * VSync on and selects the last limit option. FPSLimitIndex clamps like the other settings and
 * applies the choice through Application.targetFrameRate. SetVSync resets the limit to the last
 * option when VSync turns on, and it shows the limit picker only while VSync is off. After a game
 * load, the VSync toggle is refreshed from QualitySettings.
 */
using System.Collections.Generic;
using Saving;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu.Settings
{
    public class VideoSettings:SerializedMonoBehaviour
    {
        [SerializeField] private TMP_Dropdown resolutionDropdown;
        private Resolution _currentResolution;
        [SerializeField] private Toggle fullScreenToggle;
        [SerializeField] private Toggle vSyncToggle;
        [SerializeField] private TextMeshProUGUI fpsLimitText;
        [SerializeField] private Button nextLimitButton;
        [SerializeField] private Button previousLimitButton;
        [SerializeField] private List<FPSLimitOption> fpsLimits = new List<FPSLimitOption>();
        [SerializeField] private GameObject limitOption;
        private List<Resolution> _uniqueResolutions = new List<Resolution>();

        private int _fpsLimitIndex;
        public int FPSLimitIndex
        {
            get => _fpsLimitIndex;
            set
            {
                _fpsLimitIndex = Mathf.Clamp(value, 0, fpsLimits.Count - 1);
                FPSLimitOption option = fpsLimits[_fpsLimitIndex];
                //UI
                fpsLimitText.text = option.displayText;
                //Logic
                Application.targetFrameRate = option.fpsLimit;
            }
        }
        
        private void Awake()
        {
            nextLimitButton.onClick.AddListener(SelectNextLimit);
            previousLimitButton.onClick.AddListener(SelectPreviousLimit);
            fullScreenToggle.onValueChanged.AddListener(SetFullScreen);
            vSyncToggle.onValueChanged.AddListener(SetVSync);
            // Listeners are attached before UpdateResolutions, so setting the dropdown value there
            // can already call SetResolution.
            resolutionDropdown.onValueChanged.AddListener(SetResolution);
            UpdateResolutions();
            
            //Logic
            QualitySettings.vSyncCount = 1;
            // Setting isOn raises onValueChanged only if the value differs; when it does, SetVSync
            // runs, selects the last limit and hides the limit picker.
            vSyncToggle.isOn = true;
            fullScreenToggle.isOn = Screen.fullScreen;
            
            FPSLimitIndex = fpsLimits.Count-1;
            
            SaveManager.OnGameLoaded += SetSettingsValuesFromLoad;
        }
        
        private void SetSettingsValuesFromLoad()
        {
            // Assigning isOn runs SetVSync when the value changes, which also updates the limit
            // picker and may reset the limit.
            vSyncToggle.isOn = QualitySettings.vSyncCount == 1;
        }

        private void UpdateResolutions()
        {
            Resolution[] resolutions = Screen.resolutions;
            Dictionary<string, Resolution> uniqueResolutions = new Dictionary<string, Resolution>();

            foreach (var res in resolutions)
            {
                string key = res.width + "x" + res.height;
                // Keeps one entry per width and height, the one with the highest refresh rate:
                // 1920x1080 at 60 and at 144 leaves only the 144 entry.
                if (!uniqueResolutions.ContainsKey(key) || res.refreshRate > uniqueResolutions[key].refreshRate)
                {
                    uniqueResolutions[key] = res;
                }
            }

            _uniqueResolutions = new List<Resolution>(uniqueResolutions.Values);
            // Sorted by width, then height, so 1280x1024 comes after 1280x720 and before
            // 1920x1080.
            _uniqueResolutions.Sort((a, b) => a.width == b.width ? a.height.CompareTo(b.height) : a.width.CompareTo(b.width));

            resolutionDropdown.ClearOptions();
            List<string> options = new List<string>();
            int currentIndex = 0;

            for (int i = 0; i < _uniqueResolutions.Count; i++)
            {
                var res = _uniqueResolutions[i];
                string option = res.width + " x " + res.height;
                options.Add(option);

                if (Screen.width == res.width && Screen.height == res.height)
                {
                    // If the current screen size matches no entry, the first option stays
                    // selected.
                    currentIndex = i;
                }
            }

            resolutionDropdown.AddOptions(options);
            resolutionDropdown.value = currentIndex;
            resolutionDropdown.RefreshShownValue();
        }


        private void SetResolution(int index)
        {
            _currentResolution = _uniqueResolutions[index];
            // Keeps the current fullscreen mode; only width and height change.
            Screen.SetResolution(_currentResolution.width, _currentResolution.height, Screen.fullScreenMode);
            resolutionDropdown.RefreshShownValue();
        }

        private void SetFullScreen(bool fullScreen)
        {
            Screen.fullScreen = fullScreen;
        }
        
        private void SetVSync(bool isOn)
        {
            QualitySettings.vSyncCount = isOn ? 1 : 0;
            if (isOn)
            {
                FPSLimitIndex = fpsLimits.Count - 1;
            }
            // Reads the toggle's own state, which already holds the new value when the listener
            // runs.
            limitOption.SetActive(!vSyncToggle.isOn);
        }
        
        private void SelectNextLimit()
        {
            FPSLimitIndex++;
        }
        
        private void SelectPreviousLimit()
        {
            FPSLimitIndex--;
        }
    }
}
