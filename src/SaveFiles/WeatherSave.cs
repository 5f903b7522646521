/*
 * Serializable weather save: weather and post-processing types, rain and snow flags, god ray, sun
 * and room colors, sun and room intensity and temperature, and god ray alpha.
 */
using GeneralSystems.Commands;
using UnityEngine;
using Weather;

namespace Saving.SaveFiles
{
    [System.Serializable]
    public class WeatherSave
    {
        public WeatherType currentWeather;
        public ColorSavable colorGodRays;
        public ColorSavable colorSun;
        public ColorSavable colorRoom;
        public WeatherType postProcessingType;
        public bool isRainy;
        public bool isSnowy;
        public float sunIntensity;
        public float sunTemperature;
        public float roomIntensity;
        public float roomTemperature;
        public float alphaGodRays;
    }
}
