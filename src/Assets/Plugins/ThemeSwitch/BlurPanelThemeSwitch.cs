/*
 * Restyles a translucent blur panel on each theme switch. It fades the colour over a quarter
 * second but sets sprite blending at once. It listens from Awake until OnDestroy, so it only
 * reacts to switches made after it wakes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ThemeSwitch
{
    public class BlurPanelThemeSwitch : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.25f;

        [SerializeField] private float darkBlending = 0.7f;
        [SerializeField] private float defaultBlending = 0.2f;
        [SerializeField] private Color defaultColor;
        [SerializeField] private Color darkThemeColor;
        [SerializeField] private LeTai.Asset.TranslucentImage.TranslucentImage translucentImage;

        private void Awake()
        {
            ThemeSwitchButton.OnThemeSwitched += SwitchTheme;
        }

        private void SwitchTheme(ThemeSwitchButton.Theme theme)
        {
            // Stops a fade left from an earlier switch so that a quick second toggle ends on the
            // newest colour.
            translucentImage.DOKill();
            var color = theme == ThemeSwitchButton.Theme.DarkMode ? darkThemeColor : defaultColor;
            translucentImage.DOColor(color, TWEEN_TIME);
            translucentImage.spriteBlending = theme == ThemeSwitchButton.Theme.DarkMode ? darkBlending : defaultBlending;
        }

        private void OnDestroy()
        {
            ThemeSwitchButton.OnThemeSwitched -= SwitchTheme;
        }
    }
}
