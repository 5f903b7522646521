/*
 * Holds the theme as static state and broadcasts each change through a static event that the other
 * theme components subscribe to. Clicking the button flips between default and dark, notifies
 * listeners, and spins the button half a turn with an elastic ease. SetTheme sets the theme from
 * code without the spin. After a save loads, the button's rotation is snapped to match the loaded
 * theme.
 */
using System;
using DG.Tweening;
using Saving;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ThemeSwitch
{
    [RequireComponent(typeof(Button))]
    public class ThemeSwitchButton : MonoBehaviour
    {
        public enum Theme
        {
            DefaultMode = 0,
            DarkMode = 1
        }

        public static event Action<Theme> OnThemeSwitched;
        public static Theme CurrentTheme = Theme.DefaultMode; 
        
        private Button _switchButton;
        
        private const float TWEEN_DURATION = 1f;
        
        public static void SetTheme(Theme theme)
        {
            CurrentTheme = theme;
            OnThemeSwitched?.Invoke(CurrentTheme);
        }
        
        private void Awake()
        {
            _switchButton = GetComponent<Button>();
            _switchButton.onClick.AddListener(SwitchTheme);
            SaveManager.OnGameLoaded += SetButtonStateOnGameLoaded;
        }

        private void SetButtonStateOnGameLoaded()
        {
            // Default mode rests at 180 degrees and dark at zero; each click adds 180, so the
            // angle and the theme stay paired.
            _switchButton.transform.eulerAngles = CurrentTheme == Theme.DefaultMode ? new Vector3(0, 0, 180f) : Vector3.zero;
        }

        private void SwitchTheme()
        {
            CurrentTheme = CurrentTheme == Theme.DefaultMode ? Theme.DarkMode : Theme.DefaultMode;
            OnThemeSwitched?.Invoke(CurrentTheme);

            // Completes any spin still running so the angle read below is a resting one; a
            // mid-spin angle plus 180 would leave the button between its two positions.
            _switchButton.transform.DOComplete();
            var eulerAngles = _switchButton.transform.eulerAngles;
            _switchButton.transform.DORotate(eulerAngles + new Vector3(0, 0, 180f), TWEEN_DURATION,
                RotateMode.Fast).SetEase(Ease.OutElastic);
        }

        private void OnDestroy()
        {
            SaveManager.OnGameLoaded -= SetButtonStateOnGameLoaded;
        }
    }
}
