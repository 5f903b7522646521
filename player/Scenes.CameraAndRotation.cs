/*
 * Sets up the camera controls in the built scene. Each virtual camera looks at the target it
 * follows. A mode switch button is handed to CameraModeController. The controls settings get one
 * sensitivity slider per axis.
 */
using CameraSystems;
using Cinemachine;
using UI.MainMenu.Settings;
using UnityEngine;
using UnityEngine.UI;
using static Player.Builder;

namespace Player
{
    public static partial class Scenes
    {
        static partial void ConfigureCameraAndRotation(GameObject systems, GameObject room, GameObject canvas)
        {
            foreach (var mode in new[] { "Orthographic", "Perspective" })
            {
                var vcam = Shared["virtualCamera" + mode].GetComponent<CinemachineVirtualCamera>();
                // Both the orthographic and the perspective virtual camera get LookAt set to their
                // own Follow target.
                vcam.LookAt = vcam.Follow;
            }
            var button = Add<Image>(canvas, "modeSwitchButton", "sprite", Blank("CameraMode")).gameObject.AddComponent<Button>();
            Set(Of<CameraModeController>(systems), "modeSwitchButton", button);
            var controls = Of<ControlsSettings>(canvas);
            Set(controls, "sensitivitySliderX", Sensitivity(controls, "X"), "sensitivitySliderY", Sensitivity(controls, "Y"));
        }

        /// <summary>
        /// Each sensitivity slider is a child of the settings object named sensitivitySliderX or
        /// sensitivitySliderY, spanning 0.1 to 2 and starting at 1.
        /// </summary>
        private static Slider Sensitivity(Component settings, string axis) =>
            Add<Slider>(settings.gameObject, "sensitivitySlider" + axis, "minValue", 0.1f, "maxValue", 2f, "value", 1f);
    }
}
