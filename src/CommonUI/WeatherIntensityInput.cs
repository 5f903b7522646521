/*
 * Keeps a slider and a text field in sync around one clamped float. Both controls feed
 * IntensityValue, whose setter clamps the value to the min/max range, updates both controls and
 * raises OnValueChanged. Awake wires the controls and applies the base value.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Weather
{
    public class WeatherIntensityInput : MonoBehaviour
    {
        [SerializeField]
        private float minValue;
        [SerializeField]
        private float maxValue;
        [SerializeField]
        private float baseValue;
        [SerializeField]
        private TMP_InputField inputField;
        [SerializeField]
        private Slider slider;

        private float _intensityValue = 0;
        
        public float IntensityValue
        {
            get => _intensityValue;
            set
            {
                // The slider is updated without notification, so its listener does not call back
                // into this setter. For example, with a range of 0 to 2, typing 5 stores 2 and
                // writes 2 back to the field.
                value = Mathf.Clamp(value, minValue, maxValue);
                _intensityValue = value;
                slider.SetValueWithoutNotify(value);
                inputField.text = _intensityValue.ToString("f");
                OnValueChanged?.Invoke(value);
            }
        }

        public event Action<float> OnValueChanged;
    
        
        private void Awake()
        {
            slider.onValueChanged.AddListener(UpdateAmount);
            inputField.onEndEdit.AddListener(UpdateAmount);

            // This raises OnValueChanged for the base value, but only to subscribers already
            // attached at that moment.
            IntensityValue = baseValue;
        }
    
        public void SetAmount(float newValue)
        {
            IntensityValue = newValue;
        }

        private void UpdateAmount(string newValue)
        {
            // Empty text is ignored and left in the field, unparsable text is replaced by the
            // current value, and an unchanged number skips the setter and its event.
            if (string.IsNullOrEmpty(newValue)) return;
            if (!float.TryParse(newValue, out var newValueFloat))
            {
                inputField.text = _intensityValue.ToString("f");
                return;
            }
            if (IntensityValue == newValueFloat) return;
            IntensityValue = newValueFloat;
        }
        
        private void UpdateAmount(float newValue)
        {
            IntensityValue = newValue;
        }
    }
}
