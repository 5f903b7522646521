/*
 * Records the current weather type and its customization values, including god-ray, sun and room
 * colors, intensities, temperatures, rain, snow and the post-processing type. On load, it restores
 * them through the scene's weather components.
 */
using System;
using Saving.SaveFiles;
using UnityEngine;
using Weather;

namespace Saving.SaveLoadSystems
{
    public class WeatherSaveLoad : MonoBehaviour, ISavable
    {
        public Type SaveDataType => typeof(WeatherSave);

        public void Load(object data)
        {
            if (data == null)
                return;

            WeatherSave save = (WeatherSave)data;
            
            // Customization is applied before the weather type is loaded. Both components are
            // found by type on each call and must be present in the scene.
            WeatherCustomization customization = FindObjectOfType<WeatherCustomization>();
            customization.Load(save);

            WeatherController controller = FindObjectOfType<WeatherController>();
            controller.LoadWeatherType(save.currentWeather);
        }

        public object Save()
        {
            WeatherSave save = new WeatherSave();
            WeatherCustomization currentWeather = FindObjectOfType<WeatherCustomization>();

            // The weather type and post-processing type come from static members; the other values
            // come from the WeatherCustomization instance found above.
            save.currentWeather = WeatherController.CurrentWeather;

            Color godRaysColor = currentWeather.GetGodRaysColor;
            // Unlike several other loaders' colors, these are saved with their alpha, and
            // alphaGodRays is stored separately as well.
            save.colorGodRays = new ColorSavable(godRaysColor.r, godRaysColor.g, godRaysColor.b, godRaysColor.a);

            Color sunColor = currentWeather.GetSunColor;
            save.colorSun = new ColorSavable(sunColor.r, sunColor.g, sunColor.b, sunColor.a);

            Color roomColor = currentWeather.GetRoomColor;
            save.colorRoom = new ColorSavable(roomColor.r, roomColor.g, roomColor.b, roomColor.a);

            save.postProcessingType = WeatherCustomization.PostProcessingType;
            save.isRainy = currentWeather.IsRainy;
            save.isSnowy = currentWeather.IsSnowy;
            save.sunIntensity = currentWeather.SunIntensity;
            save.sunTemperature = currentWeather.SunTemperature;
            save.roomIntensity = currentWeather.RoomIntensity;
            save.roomTemperature = currentWeather.RoomTemperature;
            save.alphaGodRays = currentWeather.GodRaysAlpha;
            
            return save;
        }
    }
}
