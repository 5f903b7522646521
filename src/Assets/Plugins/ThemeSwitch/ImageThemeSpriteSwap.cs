/*
 * Swaps the attached Image's sprite between its default and dark versions on each theme switch,
 * with no tween. It listens from Awake until OnDestroy and does not itself apply the theme in
 * force at start-up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ThemeSwitch
{
    [RequireComponent(typeof(Image))]
    public class ImageThemeSpriteSwap : MonoBehaviour
    {
        [SerializeField] private Sprite defaultSprite;  
        [SerializeField] private Sprite darkSprite;
        
        private Image _image;

        private void Awake()
        {
            ThemeSwitchButton.OnThemeSwitched += SwitchTheme;
            _image = GetComponent<Image>();
        }

        private void SwitchTheme(ThemeSwitchButton.Theme theme)
        {
            _image.sprite = theme == ThemeSwitchButton.Theme.DarkMode? darkSprite : defaultSprite;
        }

        private void OnDestroy()
        {
            ThemeSwitchButton.OnThemeSwitched -= SwitchTheme;
        }
    }
}
