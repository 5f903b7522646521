using System;
using GeneralSystems;
using RoomCreation;
using Saving;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Weather
{
    /// <summary>
    /// Holds the current weather in a static field and applies preset lighting from Storage for
    /// every type except Custom.
    /// </summary>
    public class WeatherController : MonoBehaviour
    {
        public static WeatherType CurrentWeather { get; private set; }

        public static event Action<WeatherType> OnWeatherChanged;

        [SerializeField] private Light sunLight;
        [SerializeField] private Light roomLight;
        [SerializeField] private Volume volume;
        [SerializeField] private Button weatherButton;
        [SerializeField] private Image weatherIcon;

        private void Awake()
        {
            weatherButton.onClick.AddListener(SelectNextWeather);
            SaveManager.OnSaveSlotChanged += ResetWeather;
        }

        private void Start()
        {
            RoomCreationManager.OnRoomGenerated += UpdateRoomLight;
            // CurrentWeather is static, so Start applies whatever value is already there rather
            // than a fixed default.
            LoadWeatherType(CurrentWeather);
        }

        private void SelectNextWeather()
        {
            // This cycles Sunny → Rain → Snow → Custom → Sunny using enum arithmetic. It relies on
            // Custom being the last value.
            LoadWeatherType(CurrentWeather == WeatherType.Custom ? WeatherType.Sunny : CurrentWeather + 1);
        }

        private void ResetWeather()
        {
            LoadWeatherType(WeatherType.Sunny);
        }

        public void LoadWeatherType(WeatherType type)
        {
            CurrentWeather = type;
            weatherIcon.sprite = Storage.GetWeatherIcon(type);

            // Custom leaves the lights and volume untouched; WeatherCustomization drives them.
            if (type != WeatherType.Custom)
            {
                sunLight.colorTemperature = Storage.GetSunLightTemperature(type);
                sunLight.intensity = Storage.GetSunIntensity(type);
                sunLight.color = Storage.GetSunLightColor(type);
                roomLight.colorTemperature = Storage.GetRoomLightTemperature(type);
                roomLight.color = Storage.GetRoomLightColor(type);
                volume.sharedProfile = Storage.GetVolumeProfile(type);
                UpdateRoomLight();
            }

            OnWeatherChanged?.Invoke(type);
        }

        private void UpdateRoomLight(Vector2 min, Vector2 max, bool sameSize)
        {
            UpdateRoomLight();
        }

        private void UpdateRoomLight()
        {
            // A room intensity of zero or less from LightPlacing leaves the room light as it is.
            if (CurrentWeather == WeatherType.Custom || LightPlacing.currentRoomLightIntensity <= 0)
                return;

            roomLight.intensity = LightPlacing.currentRoomLightIntensity * Storage.GetRoomLightIntensityMultiplier(CurrentWeather);
        }

        private void OnDestroy()
        {
            SaveManager.OnSaveSlotChanged -= ResetWeather;
            RoomCreationManager.OnRoomGenerated -= UpdateRoomLight;
        }
    }
}
