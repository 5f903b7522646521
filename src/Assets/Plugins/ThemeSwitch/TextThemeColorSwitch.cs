/*
 * Fades the attached TextMeshPro text to the dark or default colour over a quarter second whenever
 * the theme switches, listening from Awake until OnDestroy.
 */
using DG.Tweening;
using Saving;
using TMPro;
using UnityEngine;

namespace UI.ThemeSwitch
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextThemeColorSwitch : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.25f;
        [SerializeField] private Color defaultColor;  
        [SerializeField] private Color darkThemeColor;
    
        private TextMeshProUGUI _text;

        private void Awake()
        {
            ThemeSwitchButton.OnThemeSwitched += SwitchTheme;
            _text = GetComponent<TextMeshProUGUI>();
        }

        private void SwitchTheme(ThemeSwitchButton.Theme theme)
        {
            // Kills any fade from an earlier switch so two colour tweens never run on the same
            // text.
            _text.DOKill();
            var color = theme == ThemeSwitchButton.Theme.DarkMode? darkThemeColor : defaultColor;
            _text.DOColor(color, TWEEN_TIME);
        }

        private void OnDestroy()
        {
            ThemeSwitchButton.OnThemeSwitched -= SwitchTheme;
        }
    }
}
