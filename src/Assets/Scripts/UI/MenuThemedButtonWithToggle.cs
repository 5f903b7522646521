/*
 * Makes a button an on/off toggle whose colour shows both its pressed state and the UI theme. Each
 * click flips _isPressed and fades to the active colour or back to the theme colour, and a theme
 * switch recolours the button only while it is not pressed. Both paths kill the image's running
 * tweens first, so the latest fade wins.
 */
using DG.Tweening;
using UI.ThemeSwitch;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MenuThemedButtonWithToggle : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.25f;

        [SerializeField] 
        private Color defaultColor;
        
        [SerializeField]
        private Color darkThemeColor;
        
        [SerializeField]
        private Color activeColor;
        
        private Button _button;
        private bool _isPressed;
        
        
        private void Awake()
        {
            ThemeSwitchButton.OnThemeSwitched += SwitchTheme;

            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnButtonPressed);
        }

        private void OnButtonPressed()
        {
            // The pressed state is kept only here and is changed only by this click handler.
            _isPressed = !_isPressed;
            
            _button.image.DOKill();

            if (_isPressed)
            {
                _button.image.DOColor(activeColor, TWEEN_TIME);
            }
            else
            {
                // The theme is read from ThemeSwitchButton on release, so a theme change made
                // while pressed still shows once the button is released.
                var targetColor = ThemeSwitchButton.CurrentTheme == ThemeSwitchButton.Theme.DarkMode
                    ? darkThemeColor
                    : defaultColor;
                
                _button.image.DOColor(targetColor, TWEEN_TIME);
            }
        }
            

        private void SwitchTheme(ThemeSwitchButton.Theme theme)
        {
            // While pressed, the active colour is kept; the new theme is applied on the next
            // release.
            if (_isPressed)
            {
                return;
            }
            
            _button.image.DOKill();

            var targetColor = theme == ThemeSwitchButton.Theme.DarkMode ? darkThemeColor : defaultColor;
            _button.image.DOColor(targetColor, TWEEN_TIME);
        }

        private void OnDestroy()
        {
            // Unsubscribes from the static event so later theme switches do not call a destroyed
            // button.
            ThemeSwitchButton.OnThemeSwitched -= SwitchTheme;
        }
    }
}
