/*
 * Plays the click sound from AudioManager when any listed button is clicked or any listed toggle
 * changes value; the listeners are attached once in Start.
 */
using System.Collections.Generic;
using Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class ButtonsSounds : MonoBehaviour
    {
        [SerializeField]
        private List<Button> buttons;
        [SerializeField]
        private List<Toggle> toggles;

        private void Start()
        {
            foreach (var button in buttons)
            {
                button.onClick.AddListener(PlaySound);
            }

            foreach (var toggle in toggles)
            {
                // The lambda ignores the toggle's new bool, so turning the toggle on and turning
                // it off both play the click.
                toggle.onValueChanged.AddListener(_ => PlaySound());
            }
        }

        private void PlaySound()
        {
            AudioManager.instance.PlaySound(AudioClipType.Click);
        }
    }
}
