/*
 * Fades the attached Image to the dark or default colour over a quarter second whenever the theme
 * switches, listening from Awake until OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ThemeSwitch
{
    [RequireComponent(typeof(Image))]
    public class ImageThemeColorSwitch : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.25f;

        [SerializeField] private Color defaultColor;
        [SerializeField] private Color darkThemeColor;
    
        private Image _image;

        private void Awake()
        {
            ThemeSwitchButton.OnThemeSwitched += SwitchTheme;
            _image = GetComponent<Image>();
        }

        private void SwitchTheme(ThemeSwitchButton.Theme theme)
        {
            // Kills any fade from an earlier switch first, so rapid toggles end on the latest
            // target colour.
            _image.DOKill();
            var color = theme == ThemeSwitchButton.Theme.DarkMode ? darkThemeColor : defaultColor;
            _image.DOColor(color, TWEEN_TIME);
        }

        private void OnDestroy()
        {
            ThemeSwitchButton.OnThemeSwitched -= SwitchTheme;
        }
    }
}
