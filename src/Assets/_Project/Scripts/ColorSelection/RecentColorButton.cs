/*
 * Shows one recently used color as a button; a click applies that color through
 * ColorSelectionManager, reports this button's transform and plays a click sound.
 */
using System;
using Audio;
using Placing;
using UnityEngine;
using UnityEngine.UI;

namespace ColorSelection
{
    public class RecentColorButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        
        private Color _color;
        
        public event Action<Transform> OnButtonPressed;
        
        private void Awake()
        {
            button.onClick.AddListener(ApplyColor);
            button.onClick.AddListener(PlaySound);
        }

        public void SetColor(Color color)
        {
            _color = color;
            // Any translucent color is drawn at alpha 0.5 while the stored color keeps its own
            // alpha, so 0.1 is shown as 0.5.
            button.image.color = color.a < 1 ? new Color(color.r, color.g, color.b, 0.5f) : color;
        }

        public Color GetColor()
        {
            return _color;
        }

        private void ApplyColor()
        {
            ColorSelectionManager.instance.ApplyColor(_color);
            // Passes this transform so listeners can tell which button was pressed.
            OnButtonPressed?.Invoke(transform);
        }

        private void PlaySound()
        {
            AudioManager.instance.PlaySound(AudioClipType.Click);
        }
    }
}
