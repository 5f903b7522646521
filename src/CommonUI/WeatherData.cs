/*
 * Asset holding one weather preset: light temperatures, intensity values, light and god-rays
 * colours, an icon and a post-processing volume profile, created from the editor's asset menu.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Weather
{
    [CreateAssetMenu]
    public class WeatherData : ScriptableObject
    {
        public WeatherType weatherType;
        [Header("Light Settings")]
        public int sunLightTemperature;
        public int roomLightTemperature;
        public float sunIntensity;
        public float roomLightIntensityMultiplier;
        public Color sunLightColor;
        public Color roomLightColor;
        public Color godRaysColor;
        public Sprite weatherIcon;
        [Header("Post processing")]
        public VolumeProfile volumeProfile;
    }
}
