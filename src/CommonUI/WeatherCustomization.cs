/*
 * Drives the custom-weather panel, whose sliders, intensity inputs, rain and snow toggles and
 * colour buttons write straight to the sun and room lights, the god-rays material and the
 * post-processing volume. Awake wires every control and clones the three base materials, so colour
 * edits go to copies. Load restores all values from a WeatherSave. While the weather is Custom,
 * Update copies the material colours onto the lights and buttons every frame. The panel pops open
 * when WeatherController reports Custom weather and shrinks away when it reports any other
 * weather.
 */
using ColorSelection;
using GeneralSystems;
using Saving;
using Saving.SaveFiles;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using DG.Tweening;
using Utils;

namespace Weather
{
    public class WeatherCustomization : MonoBehaviour
    {
        /// <summary>
        /// The panel overshoots to this scale, then settles back to NORMAL_SCALE over
        /// EXTRA_SCALE_TIME.
        /// </summary>
        private const float EXTRA_SCALE = 1.1f;
        private const float NORMAL_SCALE = 1f;
        private const float TWEEN_TIME = 0.25f;
        private const float EXTRA_SCALE_TIME = 0.1f;
        #region INPUTS

        [Header("SunSettings")]
        [SerializeField]
        private WeatherIntensityInput inputSunIntensity;
        [SerializeField]
        private Slider sunTemperatureSlider;

        
        [Header("RoomSettings")]
        [SerializeField]
        private WeatherIntensityInput inputRoomIntensity;
        [SerializeField]
        private Slider roomTemperatureSlider;


        [Header("GodRaysSettings")]
        [SerializeField]
        private WeatherIntensityInput inputGodRays;


        [Header("Toggles")]
        [SerializeField]
        private Toggle rain;
        [SerializeField]
        private Toggle snow;

        #endregion


        #region LIGHTS
        [Header("LightSources")]
        [SerializeField]
        private Light sunLight;
        [SerializeField]
        private Light roomLight;

        #endregion

        #region POSTPROCESSING
        [Header("PostProcessing")]
        [SerializeField]
        private Volume volume;
        [SerializeField]
        private Material baseGodRaysColor;
        [SerializeField]
        private Material baseSunColor;
        [SerializeField]
        private Material baseRoomColor;
        /// <summary>
        /// Per-instance copies of the base materials, made in Awake; the colour buttons and the
        /// colour getters below all work on these.
        /// </summary>
        private Material _newGodRaysColor;
        private Material _newSunColor;
        private Material _newRoomColor;
        [SerializeField]
        private Button buttonGodRaysColor;
        [SerializeField]
        private Button buttonSunLightColor;
        [SerializeField]
        private Button buttonRoomLightColor;
        [SerializeField]
        private Button postProcessingButton;
        /// <summary>
        /// Shared by every instance. Load sets it from the save, and each press of the
        /// post-processing button advances it by one enum step.
        /// </summary>
        public static WeatherType PostProcessingType;

        /// <summary>
        /// Raised by ChangePostProcessing after the type has been applied to the button icon and
        /// the volume.
        /// </summary>
        public static event System.Action<WeatherType> OnPostProcessingChanged;
        #endregion POSTPROCESSING

        public Color GetGodRaysColor => _newGodRaysColor.color;
        public Color GetSunColor => _newSunColor.color;
        public Color GetRoomColor => _newRoomColor.color;
        public bool IsRainy => rain.isOn;
        public bool IsSnowy => snow.isOn;

        public float SunIntensity => inputSunIntensity.IntensityValue;
        public float SunTemperature => sunTemperatureSlider.value;

        public float RoomIntensity => inputRoomIntensity.IntensityValue;
        public float RoomTemperature => roomTemperatureSlider.value;

        public float GodRaysAlpha => inputGodRays.IntensityValue;
    
        [SerializeField]
        private GameObject weatherComponent;
        [SerializeField]
        private Button closeButton;
        private bool _isLoaded;

    
    
        private void Awake()
        {
            WeatherController.OnWeatherChanged += OpenWindowOnWeatherChanged;
            inputSunIntensity.OnValueChanged += OnSunIntensityChanged;
            sunTemperatureSlider.onValueChanged.AddListener(OnSunTemperatureChanged);
            inputRoomIntensity.OnValueChanged += OnRoomIntensityChanged;
            roomTemperatureSlider.onValueChanged.AddListener(OnRoomTemperatureChanged);
            inputGodRays.OnValueChanged += OnGodRaysIntensityChanged;
            // Both toggles share one handler, which receives the toggle that changed so it can
            // tell which one just turned on.
            rain.onValueChanged.AddListener(_ => OnRainSnowValueChanged(rain));
            snow.onValueChanged.AddListener(_ => OnRainSnowValueChanged(snow));

            
            // The clones start with the base materials' values, and all later colour changes go to
            // the clones.
            _newGodRaysColor = new(baseGodRaysColor);
            _newSunColor = new(baseSunColor);
            _newRoomColor = new(baseRoomColor);
        
            // Each button hands its own cloned material to the colour picker, and Update reads the
            // colours back from these same materials.
            buttonGodRaysColor.onClick.AddListener(() =>
                ColorSelectionManager.instance.EnableColorSelection(_newGodRaysColor));
            buttonSunLightColor.onClick.AddListener(() =>
                ColorSelectionManager.instance.EnableColorSelection(_newSunColor));
            buttonRoomLightColor.onClick.AddListener(() =>
                ColorSelectionManager.instance.EnableColorSelection(_newRoomColor));

            closeButton.onClick.AddListener(CloseWeatherTool);
            
            postProcessingButton.onClick.AddListener(() =>
            {
                // The field is advanced first, and ChangePostProcessing then applies the updated
                // static field. A step that lands on Custom is replaced there by Sunny.
                var current = PostProcessingType;
                PostProcessingType = current + 1;
                ChangePostProcessing(current);
            });
        }

        private void Start()
        {
            // The panel starts hidden unless the weather is already Custom; Load shows it again
            // when the saved weather is Custom.
            if (WeatherController.CurrentWeather != WeatherType.Custom)
            {
                weatherComponent.SetActive(false);
            }
        }

        public void Load(WeatherSave save)
        {
            if (save.currentWeather == WeatherType.Custom)
            {
                weatherComponent.SetActive(true);
            }
            
            var godRays = save.colorGodRays;
            // Each colour is copied channel by channel into the cloned material.
            _newGodRaysColor.color = new(godRays.r, godRays.g, godRays.b, godRays.a);
            var sun = save.colorSun;
            _newSunColor.color = new(sun.r, sun.g, sun.b, sun.a);
            var room = save.colorRoom;
            _newRoomColor.color = new(room.r, room.g, room.b, room.a);
            
            PostProcessingType = save.postProcessingType;
            // Post-processing is applied only for Custom weather; otherwise only the field is set,
            // and OpenWeatherTool applies it when the panel opens.
            if (save.currentWeather == WeatherType.Custom)
            {
                ChangePostProcessing(PostProcessingType);
            }

            // Setting isOn fires the toggle listeners, so the rain/snow handler runs here too. A
            // save with both flags set ends with only snow on.
            rain.isOn = save.isRainy;
            snow.isOn = save.isSnowy;
            // These setters clamp to each input's range and raise OnValueChanged, which pushes the
            // intensities onto the lights at once. The slider assignments also fire the
            // temperature handlers when the value actually changes.
            inputSunIntensity.IntensityValue = save.sunIntensity;
            sunTemperatureSlider.value = save.sunTemperature;
            inputRoomIntensity.IntensityValue = save.roomIntensity;
            roomTemperatureSlider.value = save.roomTemperature;
            // This runs after the god-rays colour is restored, so OnGodRaysIntensityChanged turns
            // this value into the material's alpha and replaces the alpha that came from
            // colorGodRays.
            inputGodRays.IntensityValue = save.alphaGodRays;
        }

        private void Update()
        {
            // Outside Custom weather this component leaves the lights and the button swatches
            // untouched.
            if (WeatherController.CurrentWeather != WeatherType.Custom) return;
            // The chained assignment copies the material colour to both the light and its button
            // swatch.
            buttonSunLightColor.image.color = sunLight.color = GetSunColor;
            buttonRoomLightColor.image.color = roomLight.color = GetRoomColor;
            var godRaysColor = GetGodRaysColor;
            // The swatch is forced opaque because the god-rays alpha holds the intensity; a low
            // intensity would otherwise make the button fade.
            buttonGodRaysColor.image.color = new(godRaysColor.r, godRaysColor.g, godRaysColor.b, 1);
        }

        private void OpenWindowOnWeatherChanged(WeatherType weatherType)
        {
            if (weatherType == WeatherType.Custom)
            {
                OpenWeatherTool();
                return;
            }
            
            // Closing is skipped when the panel is already inactive, so switching between two
            // non-custom weathers does not replay the shrink.
            if (weatherComponent.activeSelf)
            {
                CloseWeatherTool();
            }
            
        }

        /// <summary>
        /// Keeps rain and snow mutually exclusive: turning one on turns the other off, and turning
        /// one off changes nothing. Turning the other toggle off re-enters this handler, but that
        /// call finds it off and stops.
        /// </summary>
        private void OnRainSnowValueChanged(Toggle changedToggle)
        {
            if (changedToggle == rain && rain.isOn)
            {
                snow.isOn = false;
            }
            else if (changedToggle == snow && snow.isOn)
            {
                rain.isOn = false;
            }
        }

        private void OnSunIntensityChanged(float newValue)
        {
            sunLight.intensity = newValue;
        }
    
        private void OnSunTemperatureChanged(float newValue)
        {
            sunLight.colorTemperature = newValue;
        }
    
        private void OnRoomIntensityChanged(float newValue)
        {
            roomLight.intensity = newValue;
        }
    
        private void OnRoomTemperatureChanged(float newValue)
        {
            roomLight.colorTemperature = newValue;
        }

        private void OnGodRaysIntensityChanged(float newValue)
        {
            // Keeps the chosen RGB and stores the intensity in the alpha channel. For example, an
            // intensity of 0.4 on white gives (1, 1, 1, 0.4).
            var newColor = _newGodRaysColor.color;
            _newGodRaysColor.color = new(newColor.r, newColor.g, newColor.b, newValue);
        }
    
        /// <summary>
        /// Applies the static PostProcessingType to the button icon and to the volume's shared
        /// profile, then notifies listeners. Custom is replaced by Sunny before the lookup, so the
        /// icon, the profile and the event never carry Custom.
        /// </summary>
        private void ChangePostProcessing(WeatherType postProcessingType)
        {
            if (PostProcessingType == WeatherType.Custom)
            {
                PostProcessingType = WeatherType.Sunny;
            }
            
            postProcessingButton.image.sprite = Storage.GetWeatherIcon(PostProcessingType);
            volume.sharedProfile = Storage.GetVolumeProfile(PostProcessingType);
            OnPostProcessingChanged?.Invoke(PostProcessingType);
        }

        private void OpenWeatherTool()
        {
            // Reapplies post-processing and pushes the panel's current slider and input values
            // onto both lights, so the lights match the controls when the panel opens.
            ChangePostProcessing(PostProcessingType);

            sunLight.colorTemperature = sunTemperatureSlider.value;
            sunLight.intensity = inputSunIntensity.IntensityValue;

            roomLight.colorTemperature = roomTemperatureSlider.value;
            roomLight.intensity = inputRoomIntensity.IntensityValue;
            weatherComponent.SetActive(true);

            weatherComponent.transform.DOComplete();
            // The panel grows to 1.1 over 0.25 s, then settles to 1 over 0.1 s.
            weatherComponent.transform.DOScale(EXTRA_SCALE, TWEEN_TIME)
                .OnComplete(() => weatherComponent.transform.DOScale(NORMAL_SCALE, EXTRA_SCALE_TIME));
        }

        private void CloseWeatherTool()
        {
            weatherComponent.transform.DOComplete();
            // The panel shrinks to zero over 0.25 s and is deactivated only when the shrink
            // finishes, so the animation stays visible.
            weatherComponent.transform.DOScale(0f, TWEEN_TIME)
                .OnComplete(() => weatherComponent.SetActive(false));
        }

        private void OnDestroy()
        {
            WeatherController.OnWeatherChanged -= OpenWindowOnWeatherChanged;
            inputSunIntensity.OnValueChanged -= OnSunIntensityChanged;
            inputRoomIntensity.OnValueChanged -= OnRoomIntensityChanged;
        }
    }
}
