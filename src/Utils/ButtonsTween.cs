/*
 * Gives each listed button and toggle a short pulse when it is used: its transform scales to 1.2
 * and back. Awake attaches the listeners.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class ButtonsTween : MonoBehaviour
    {
        [SerializeField] private List<Button> buttons;
        [SerializeField] private List<Toggle> toggles;

        private const float TWEEN_TIME = 0.15f;
        private const float EXTRA_SCALE = 1.2f;
    
        private void Awake()
        {
            foreach (var button in buttons)
            {
                button.onClick.AddListener(() => TweenButton(button.transform));
            }

            foreach (var toggle in toggles)
            {
                toggle.onValueChanged.AddListener(_ => TweenButton(toggle.transform));
            }
        }

        private void TweenButton(Transform t)
        {
            t.DOComplete();
            // Two yoyo loops of 0.15 s grow and then shrink the transform. Completing any running
            // pulse first means rapid clicks start from the finished scale, not from partway
            // through a pulse.
            t.DOScale(EXTRA_SCALE, TWEEN_TIME).SetLoops(2, LoopType.Yoyo);
        }
    }
}
