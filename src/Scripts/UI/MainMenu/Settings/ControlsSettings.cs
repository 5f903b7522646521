/*
 * Links the two mouse sensitivity sliders to the perspective camera, the orthographic camera and
 * the room rotation, which are found once in Awake. The horizontal slider drives both cameras and
 * the rotation speed, and the vertical slider drives only the cameras. The Get and Set methods
 * read and write the sliders themselves, so setting a value goes through the same change listeners
 * as dragging.
 */
using CameraSystems;
using GeneralSystems;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu.Settings
{
    public class ControlsSettings : MonoBehaviour
    {
        [SerializeField] private Slider sensitivitySliderX;
        [SerializeField] private Slider sensitivitySliderY;
    
        private CameraControllerPerspective _cameraControllerPerspective;
        private CameraControllerOrthographic _cameraControllerOrthographic;

        private RoomRotation _roomRotation;

        private void Awake()
        {
            // Passing true also finds objects that are inactive, so a camera that is switched off
            // at startup still receives sensitivity changes.
            _cameraControllerPerspective = FindObjectOfType<CameraControllerPerspective>(true);
            _cameraControllerOrthographic = FindObjectOfType<CameraControllerOrthographic>(true);

            _roomRotation = FindObjectOfType<RoomRotation>(true);

            sensitivitySliderX.onValueChanged.AddListener(OnSensitivityXChanged);
            sensitivitySliderY.onValueChanged.AddListener(OnSensitivityYChanged);
        }

        private void OnSensitivityXChanged(float value)
        {
            _cameraControllerPerspective.SetSensitivityX(value);
            _cameraControllerOrthographic.SetSensitivityX(value);
            
            _roomRotation.SetRoomRotationSensitivity(value);
        }

        private void OnSensitivityYChanged(float value)
        {
            _cameraControllerPerspective.SetSensitivityY(value);
            _cameraControllerOrthographic.SetSensitivityY(value);
        }

        public float GetSensitivityX() => sensitivitySliderX.value;

        public float GetSensitivityY() => sensitivitySliderY.value;
    
        /// <summary>
        /// Slider.value raises onValueChanged when the value actually changes, so this also pushes
        /// the value to the cameras and the rotation.
        /// </summary>
        public void SetSensitivityX(float value) => sensitivitySliderX.value = value;
        
        public void SetSensitivityY(float value) => sensitivitySliderY.value = value;
    }
}
