/*
 * Applies the current theme to a translucent dropdown item each time it is enabled, setting colour
 * and sprite blending directly with no tween. It reads the static CurrentTheme rather than
 * subscribing to switches, so a change made while the item is shown only lands on its next enable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ThemeSwitch
{
    public class DropdownItemThemeSwitch : MonoBehaviour
    {
        [SerializeField] private float darkBlending = 0.7f;
        [SerializeField] private float defaultBlending = 0.2f;
        [SerializeField] private Color defaultColor;  
        [SerializeField] private Color darkThemeColor;
        [SerializeField] private LeTai.Asset.TranslucentImage.TranslucentImage translucentImage;

        private void OnEnable()
        {
            SwitchTheme(ThemeSwitchButton.CurrentTheme);
        }

        private void SwitchTheme(ThemeSwitchButton.Theme theme)
        {
            var color = theme == ThemeSwitchButton.Theme.DarkMode? darkThemeColor : defaultColor;
            translucentImage.color = color;
            translucentImage.spriteBlending = theme == ThemeSwitchButton.Theme.DarkMode ? darkBlending : defaultBlending;
        }
    }
}
