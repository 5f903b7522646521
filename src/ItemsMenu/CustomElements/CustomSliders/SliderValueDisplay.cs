/*
 * Mirrors a slider's value into a text label, either as a whole percentage or as a number with two
 * decimals, and refreshes it on every change and once at start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomElements.CustomSliders
{
    public class SliderValueDisplay : MonoBehaviour
    {
        [SerializeField] private Slider slider;
        [SerializeField] private TextMeshProUGUI displayText;
        [SerializeField] private bool showInPercentage;
    
        private void Awake()
        {
            slider.onValueChanged.AddListener(OnSliderValueChanged);
        }

        private void Start()
        {
            // The listener only fires on changes, so the value the slider already has is written
            // here.
            OnSliderValueChanged(slider.value);
        }

        private void OnSliderValueChanged(float sliderValue)
        {
            if (showInPercentage)
            {
                // Example: 0.456 × 100 = 45.6, which rounds to 46%.
                displayText.text = Mathf.RoundToInt(sliderValue * 100f) +"%";    
            }
            else
            {
                displayText.text = sliderValue.ToString("0.00");
            }
        }
    }
}
