using System;
using System.Collections.Generic;
using System.Linq;
using Furniture;
using RoomCustomization;
using UnityEngine;
using Weather;

namespace RoomCreation
{
    /// <summary>
    /// Sets a street texture to every window in the room.
    /// </summary>
    public class WindowViewCreation : MonoBehaviour
    {
        private static readonly int RoomTex = Shader.PropertyToID("_RoomTex");

        [SerializeField]
        private Material currentViewMaterial;

        private void Awake()
        {
            WeatherController.OnWeatherChanged += ChangeWeather;
            WindowViewCustomization.OnWindowViewChanged += ChangeView;
            WeatherCustomization.OnPostProcessingChanged += ChangeWeather;

            // We should create an instance of a material so that we won't overwrite the original default material (which is not a desired behaviour).
            currentViewMaterial = new Material(currentViewMaterial);
        }

        /// <summary>
        /// Sets available street textures as well as the index for every window in the room.
        /// </summary>
        /// <param name="wallsBuffer">Available walls where windows were placed.</param>
        public void InitWindowViews(Dictionary<Vector2, List<GameObject>> wallsBuffer)
        {
            foreach (var wallsByAngle in wallsBuffer)
            {
                // A zero y key marks a north/south wall. Those windows count downward from the
                // last index.
                var isNorthSouthRoom = Mathf.Abs(wallsByAngle.Key.y) == 0;
                // E.g. four windows on a north/south wall start at index 3 and go 3, 2, 1, 0.
                var windowIndex = isNorthSouthRoom ? wallsByAngle.Value.Count - 1 : 0;

                int j = windowIndex;

                Vector3 previousPos = Vector3.positiveInfinity;
                // Sorted by z descending, so indices follow position along z.
                foreach (var windowObject in wallsByAngle.Value.OrderByDescending(x => x.transform.position.z).ToList())
                {
                    // The index resets only when both x and z differ from the previous window by
                    // more than 0.1. The first window always resets, because previousPos starts at
                    // infinity.
                    if (Math.Abs(windowObject.transform.position.x - previousPos.x) > 0.1f && Math.Abs(windowObject.transform.position.z - previousPos.z) > 0.1f)
                    {
                        j = windowIndex;
                    }

                    if (windowObject.TryGetComponent(out WindowView windowView))
                    {
                        // Every window shares one material instance, so a texture change updates
                        // all views at once.
                        windowView.SetWindowView(j, currentViewMaterial);
                    }

                    // The index can leave 0..8; SetWindowView wraps it.
                    j += isNorthSouthRoom ? -1 : 1;

                    previousPos = windowObject.transform.position;
                }
            }
        }

        /// <summary>
        /// Handles weather change (including setting the correct street view).
        /// </summary>
        /// <param name="type">New weather state.</param>
        private void ChangeWeather(WeatherType type)
        {
            // Custom weather is skipped here. ChangeView then takes the texture from the
            // post-processing type instead.
            if (type == WeatherType.Custom) return;

            currentViewMaterial.SetTexture(RoomTex, GeneralSystems.Storage.GetStreetTexture(type));
        }

        private void ChangeView()
        {
            currentViewMaterial.SetTexture(
                RoomTex,
                WeatherController.CurrentWeather == WeatherType.Custom
                    ? GeneralSystems.Storage.GetStreetTexture(WeatherCustomization.PostProcessingType)
                    : GeneralSystems.Storage.GetStreetTexture(WeatherController.CurrentWeather));
        }

        private void OnDestroy()
        {
            WeatherController.OnWeatherChanged -= ChangeWeather;
            WindowViewCustomization.OnWindowViewChanged -= ChangeView;
            WeatherCustomization.OnPostProcessingChanged -= ChangeWeather;
        }
    }
}
