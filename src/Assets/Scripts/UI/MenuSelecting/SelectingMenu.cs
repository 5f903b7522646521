/*
 * Drives the context menu shown for a selected furniture piece. InitializeMenu decides which
 * option buttons appear from the piece's components and materials, lays them out on a grid of
 * BUTTONS_OFFSET steps, binds them to the piece, and picks icons for the theme last broadcast. One
 * menu object is reused for every piece, so per-piece buttons drop old listeners first. The
 * palette and anims buttons slide their rows open or shut. Switch and upload act on the piece and
 * raise OnOptionSelected.
 */
using System;
using System.Collections.Generic;
using ColorSelection;
using DG.Tweening;
using Furniture;
using GeneralSystems;
using GeneralSystems.Switchable;
using ObjectsCustomization;
using PetsDLC;
using UI.ThemeSwitch;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MenuSelecting
{
    public class SelectingMenu : MonoBehaviour
    {
        public static event Action OnOptionSelected;

        [SerializeField] private RectTransform moveTransform;
        [SerializeField] private RectTransform deleteTransform;
        [SerializeField] private RectTransform colorTransform;
        [SerializeField] private RectTransform switchTransform;
        [SerializeField] private RectTransform scaleTransform;
        [SerializeField] private RectTransform imageUploadTransform;
        [SerializeField] private RectTransform animsTransform;
        [SerializeField] private RectTransform muteTransform;
        [SerializeField] private RectTransform mirrorTransform;
        [SerializeField] private RectTransform collisionTransform;
        [SerializeField] private List<ColorButton> colorButtons;
        [SerializeField] private List<PetsAnimButton> petsAnimButtons;
        [SerializeField] private Button switchButton;
        [SerializeField] private Button paletteButton;
        [SerializeField] private Button imageUploadButton;
        [SerializeField] private Button animsButton;
        [SerializeField] private Button muteButton;
        [SerializeField] private Button collisionButton;
        [SerializeField] private Sprite activeSwitch;
        [SerializeField] private Sprite disabledSwitch;
        [SerializeField] private Sprite muted;
        [SerializeField] private Sprite unMuted;
        
        [SerializeField] private Sprite darkActiveSwitch;
        [SerializeField] private Sprite darkDisabledSwitch;
        [SerializeField] private Sprite darkMuted;
        [SerializeField] private Sprite darkUnMuted;
        
        [SerializeField] private Sprite darkCollisionActive;
        [SerializeField] private Sprite darkCollisionDisabled;
        [SerializeField] private Sprite collisionActive;
        [SerializeField] private Sprite collisionDisabled;

        /// <summary>
        /// Grid step for button positions; most positions are multiples of 7, such as 14 for the
        /// next slot or 28 for two slots.
        /// </summary>
        private const float BUTTONS_OFFSET = 7f;
        private const float TWEEN_TIME = 0.25f;
        /// <summary>
        /// Both rows start laid out open, so the first toggle of either collapses it.
        /// </summary>
        private bool _paletteOpened = true;
        private bool _animsOpened = true;
        /// <summary>
        /// Starts as DefaultMode and only follows switches raised after Awake; it is not read from
        /// ThemeSwitchButton.CurrentTheme.
        /// </summary>
        private ThemeSwitchButton.Theme _currentTheme;

        private void Awake()
        {
            paletteButton.onClick.AddListener(ToggleColorButtons);
            animsButton.onClick.AddListener(ToggleAnimButtons);
            collisionButton.onClick.AddListener(ToggleCollisionIcon);
            ThemeSwitchButton.OnThemeSwitched += SwitchTheme;
        }

        

        /// <summary>
        /// Hides the menu once set up; the theme subscription stays live while hidden, so
        /// _currentTheme keeps tracking switches.
        /// </summary>
        private void Start()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Expects a non-null piece: its fields and components are read before anything else.
        /// </summary>
        public void InitializeMenu(FurniturePiece furniturePiece)
        {
            var furnitureType = furniturePiece.type;
            var furnitureMaterials = furniturePiece.materials;
            var switchableComponent = furniturePiece.GetComponent<ISwitchable>();
            var customizableComponent = furniturePiece.GetComponent<ICustomizable>();
            var sound = furniturePiece.GetComponent<PetsSound>();

            // Hides every colour and anim button first, so nothing from the previously shown piece
            // stays visible.
            SetColorButtonsState(colorButtons.Count, false);
            SetAnimButtonsActiveState(false);
            // Counts colourable materials and clamps to the buttons available. For example, 5
            // materials with 2 uncolourable and 4 buttons gives 3, binding materials 0 to 2; 0 or
            // a negative result hides the colour row.
            var colorableMaterialsAmount = furnitureMaterials.Length - Storage.GetObjectUnColorableMaterials(furnitureType);
            colorableMaterialsAmount = Mathf.Min(colorableMaterialsAmount, colorButtons.Count);
            switchButton.gameObject.SetActive(switchableComponent != null);
            imageUploadButton.gameObject.SetActive(customizableComponent != null);
            muteButton.gameObject.SetActive(sound != null);
            
            // Without colours the column shifts up one step: move at y 7, delete at y -7, scale,
            // collision and mirror on y 7 at x 14, -14 and 28.
            if (colorableMaterialsAmount <= 0)
            {
                colorTransform.gameObject.SetActive(false);
                moveTransform.anchoredPosition = new Vector2(0, BUTTONS_OFFSET);
                
                scaleTransform.anchoredPosition = new Vector2(BUTTONS_OFFSET * 2, BUTTONS_OFFSET);
                collisionTransform.anchoredPosition = new Vector2(-BUTTONS_OFFSET * 2, BUTTONS_OFFSET);
                mirrorTransform.anchoredPosition = new Vector2(BUTTONS_OFFSET * 4, BUTTONS_OFFSET);
                deleteTransform.anchoredPosition = new Vector2(0, -BUTTONS_OFFSET);
            }
            else
            {
                // With colours the palette sits at y 14, move, scale, collision and mirror on y 0,
                // and delete drops to y -14.
                colorTransform.gameObject.SetActive(true);
                colorTransform.anchoredPosition = new Vector2(0, BUTTONS_OFFSET * 2);
                moveTransform.anchoredPosition = new Vector2(0, 0);
                
                scaleTransform.anchoredPosition = new Vector2(BUTTONS_OFFSET * 2, 0);
                collisionTransform.anchoredPosition = new Vector2(-BUTTONS_OFFSET * 2, 0);
                mirrorTransform.anchoredPosition = new Vector2(BUTTONS_OFFSET * 4, 0);
                deleteTransform.anchoredPosition = new Vector2(0, -BUTTONS_OFFSET * 2);
                SetColorButtonsState(colorableMaterialsAmount, true);
                InitializeColorButtons(colorableMaterialsAmount, furnitureMaterials);
            }

            if (furniturePiece != null)
            {
                if (_currentTheme == ThemeSwitchButton.Theme.DefaultMode)
                {
                    collisionButton.image.sprite = furniturePiece.collisionActive ? collisionActive : collisionDisabled;
                }
                else 
                {
                    collisionButton.image.sprite = furniturePiece.collisionActive ? darkCollisionActive : darkCollisionDisabled;
                }
            }
            
            // The switch row goes above the top button: y 28 with a colour row, y 21 without.
            if (switchableComponent != null)
            {
                if (_currentTheme == ThemeSwitchButton.Theme.DefaultMode)
                {
                    // The icon is the inverse of the state: an active object shows disabledSwitch.
                    switchButton.image.sprite = switchableComponent.ActiveState ? disabledSwitch : activeSwitch;
                }
                else
                {
                    switchButton.image.sprite = switchableComponent.ActiveState ? darkDisabledSwitch : darkActiveSwitch;
                }
                
                // Removes the previous piece's handler so one click never switches two objects.
                switchButton.onClick.RemoveAllListeners();
                switchButton.onClick.AddListener(() => { SwitchObjectState(switchableComponent); });
                switchTransform.anchoredPosition = colorTransform.gameObject.activeSelf ? new Vector2(0, BUTTONS_OFFSET * 4) : new Vector2(0, BUTTONS_OFFSET * 3);
            }

            // The upload button shares the switch row 14 units to the right when the switch row is
            // active; otherwise it takes the slot the switch row would use.
            if (customizableComponent != null)
            {
                imageUploadButton.onClick.RemoveAllListeners();
                imageUploadButton.onClick.AddListener(() => { CustomizeObject(customizableComponent); });
                if (switchTransform.gameObject.activeSelf)
                {
                    imageUploadTransform.anchoredPosition =new Vector2(BUTTONS_OFFSET * 2, switchTransform.anchoredPosition.y);
                }
                else
                {
                    imageUploadTransform.anchoredPosition = colorTransform.gameObject.activeSelf ? new Vector2(0, BUTTONS_OFFSET * 4) : new Vector2(0, BUTTONS_OFFSET * 3);
                }
            }

            
            // Only pets with an animation controller get the anim row and a rewired mute button.
            if (furniturePiece.gameObject.TryGetComponent(out PetsAnimationController petsAnimationController))
            {
                InitializeAnimButtons(petsAnimationController);
                SetAnimButtonsActiveState(true);
                // Places mute two steps above the anims row, for example y 42 when the anims row
                // is at 28.
                muteTransform.anchoredPosition = new Vector2(muteTransform.anchoredPosition.x, animsTransform.anchoredPosition.y + BUTTONS_OFFSET * 2);
                muteButton.onClick.RemoveAllListeners();
                // Listeners run in order, so the mute state toggles before the icon flips.
                muteButton.onClick.AddListener(sound.ToggleMute);
                muteButton.onClick.AddListener(ToggleMuteIcon);
                if (_currentTheme == ThemeSwitchButton.Theme.DefaultMode)
                {
                    muteButton.image.sprite = sound.isMuted ? muted : unMuted;   
                }
                else
                {
                    muteButton.image.sprite = sound.isMuted ? darkMuted : darkUnMuted;   
                }
            }
            
            
        }
        
        private void SwitchTheme(ThemeSwitchButton.Theme theme)
        {
            _currentTheme = theme;
        }

        /// <summary>
        /// Touches only the first amount buttons; callers pass the full count to hide them all.
        /// </summary>
        private void SetColorButtonsState(int amount, bool activeState)
        {
            for (var i = 0; i < amount; i++)
            {
                colorButtons[i].gameObject.SetActive(activeState);
            }
        }
        
        /// <summary>
        /// Binds button i to materials[i], so only the first amount materials are offered.
        /// </summary>
        private void InitializeColorButtons(int amount, Material[] materials)
        {
            for (var i = 0; i < amount; i++)
            {
                colorButtons[i].InitializeColorButton(materials[i]);
            }
        }

        /// <summary>
        /// Toggles the object, then redraws the icon from its new state, then raises
        /// OnOptionSelected.
        /// </summary>
        private void SwitchObjectState(ISwitchable switchable)
        {
            switchable.SwitchActiveState();
            if (_currentTheme == ThemeSwitchButton.Theme.DefaultMode)
            {
                switchButton.image.sprite = switchable.ActiveState ? disabledSwitch : activeSwitch;
            }
            else
            {
                switchButton.image.sprite = switchable.ActiveState ? darkDisabledSwitch : darkActiveSwitch;
            }
            OnOptionSelected?.Invoke();
        }

        /// <summary>
        /// Unlike switching, the event is raised before the object is customized.
        /// </summary>
        private void CustomizeObject(ICustomizable customizable)
        {
            OnOptionSelected?.Invoke();
            customizable.Customize();
        }


        /// <summary>
        /// Opening puts button i at x 14 * (i + 1), giving 14, 28 and 42 for three buttons; closing
        /// stacks them all at x 0.
        /// </summary>
        private void ToggleColorButtons()
        {
            for (var i = 0; i < colorButtons.Count; i++)
            {
                var value = _paletteOpened ? 0 :  BUTTONS_OFFSET * 2 * (i + 1);
                colorButtons[i].transform.DOLocalMoveX(value, TWEEN_TIME);
            }
            _paletteOpened = !_paletteOpened;
        }
        
        private void InitializeAnimButtons(PetsAnimationController animationController)
        {
            for (var i = 0; i < petsAnimButtons.Count; i++)
            {
                petsAnimButtons[i].InitializePetsAnimButton(animationController, i);
            }
        }
        
        private void ToggleAnimButtons()
        {
            for (var i = 0; i < petsAnimButtons.Count; i++)
            {
                var value = _animsOpened ? 0 :  BUTTONS_OFFSET * 2 * (i + 1);
                petsAnimButtons[i].transform.DOLocalMoveX(value, TWEEN_TIME);
            }
            _animsOpened = !_animsOpened;
        }

        /// <summary>
        /// Shows or hides the anims row and its buttons, and lays them out open. The row is placed
        /// from the colour row's current visibility, so the call with true at the end of
        /// InitializeMenu uses this piece's layout.
        /// </summary>
        private void SetAnimButtonsActiveState(bool activeState)
        {
            animsTransform.gameObject.SetActive(activeState);
            animsTransform.anchoredPosition = colorTransform.gameObject.activeSelf ? new Vector2(0, BUTTONS_OFFSET * 4) : new Vector2(0, BUTTONS_OFFSET * 3);
            for (var i = 0; i < petsAnimButtons.Count; i++)
            {
                var buttonTransform = petsAnimButtons[i].GetComponent<RectTransform>();
                buttonTransform.gameObject.SetActive(activeState);
                // Places pet button i at x 14 * (i + 1) on the anims row's height.
                buttonTransform.anchoredPosition = new Vector2((i + 1) * BUTTONS_OFFSET * 2, animsTransform.anchoredPosition.y);
            }
        }

        /// <summary>
        /// Flips by comparing against the current theme's muted sprite; any other sprite, including
        /// one from the other theme, becomes the muted one.
        /// </summary>
        private void ToggleMuteIcon()
        {
            if (_currentTheme == ThemeSwitchButton.Theme.DefaultMode)
            {
                muteButton.image.sprite = muteButton.image.sprite == muted ? unMuted : muted;
            }
            else
            {
                muteButton.image.sprite = muteButton.image.sprite == darkMuted ? darkUnMuted : darkMuted;
            }
        }
        /// <summary>
        /// Changes only the icon, using the same comparison rule as the mute icon; it is wired to
        /// the collision button in Awake.
        /// </summary>
        public void ToggleCollisionIcon()
        {
            if (_currentTheme == ThemeSwitchButton.Theme.DefaultMode)
            {
                collisionButton.image.sprite = collisionButton.image.sprite == collisionDisabled ? collisionActive : collisionDisabled;
            }
            else
            {
                collisionButton.image.sprite =
                    collisionButton.image.sprite == darkCollisionDisabled ? darkCollisionActive : darkCollisionDisabled;
            }
        }
        
        private void OnDestroy()
        {
            ThemeSwitchButton.OnThemeSwitched -= SwitchTheme;
        }
    }
}
