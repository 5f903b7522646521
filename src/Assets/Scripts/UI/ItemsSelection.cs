/*
 * Pairs a row of category buttons with views, so the button at index i opens views[i], and
 * animates the shared groupsParent container open and closed. Each click first recolours the
 * buttons for the current theme, then SetViewActive switches to another view, reopens the same
 * one, or closes it. Closing goes through TurnOffCurrentView, which sets _changeBlocked until the
 * shrink finishes, so clicks during that animation are ignored. The shop-closed and theme-switch
 * events come from outside, and OnDestroy removes both subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UI.ThemeSwitch;
using UI.UIMenus;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ItemsSelection : MonoBehaviour
    {
        public const float ITEM_OFFSET = 140f;
        public const float VIEW_WIDTH = 450f;
        public const float ITEMS_IN_ROW = 3f;
        private const float ACTIVE_VIEW_SCALE = 1f;
        private const float TWEEN_TIME = 0.25f;
        
        [SerializeField]
        private List<Button> buttons = new();
        [SerializeField]
        private List<GameObject> views = new();
        
        [Space]
        [SerializeField]
        private GameObject groupsParent;
        
        /// <summary>
        /// Stays set after its view is closed, which is how a second click on the same button
        /// reopens that view.
        /// </summary>
        private GameObject _currentView;
        /// <summary>
        /// True while groupsParent shrinks shut; SetActiveButton and SetViewActive both return
        /// early while it is set.
        /// </summary>
        private bool _changeBlocked;

        [Space]
        [SerializeField]
        private Color activeButtonColor;
        [Space]
        [SerializeField]
        private Color normalButtonColor;
        [SerializeField]
        private Color darkActiveButtonColor;
        [SerializeField]
        private Color darkNormalButtonColor;
        /// <summary>
        /// Holds the enum's default value until the first theme-switch event arrives, and changes
        /// only through SetTheme.
        /// </summary>
        private ThemeSwitchButton.Theme _currentTheme;

        private void Awake()
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                // Copies the loop index so each listener keeps its own index instead of sharing
                // the loop variable.
                int currentId = i;
                buttons[i].onClick.AddListener(() =>
                {
                    // The button is recoloured before the view changes, so both calls see the same
                    // _changeBlocked state.
                    SetActiveButton(buttons[currentId]);
                    SetViewActive(views[currentId]);
                });
            }
            
            LeftUIMenu.OnShopClosed += TurnOffMenu;
            ThemeSwitchButton.OnThemeSwitched += SetTheme;
        }

        private void SetTheme(ThemeSwitchButton.Theme theme)
        {
            _currentTheme = theme;
        }

        private void SetViewActive(GameObject activeView)
        {
            if (_changeBlocked)
            {
                return;
            }
            
            if (_currentView == activeView)
            {
                // Finishes any running tween on the view's transform before the view's active
                // state is read.
                activeView.transform.DOComplete();
                
                // The same button toggles: an open view is closed, and a closed one is reopened
                // with groupsParent growing from zero scale.
                if (activeView.activeSelf)
                {
                    TurnOffCurrentView();
                }
                else
                {
                    groupsParent.transform.localScale = Vector3.zero;
                    groupsParent.transform.DOScale(ACTIVE_VIEW_SCALE, TWEEN_TIME);
                    ToggleView(activeView);
                }
            }
            else
            {
                // A different view is shown alone with its parent, and every other view and its
                // parent are hidden. Any running scale tween on groupsParent is completed before
                // it grows back to full size.
                groupsParent.SetActive(true);
                groupsParent.transform.DOComplete();
                groupsParent.transform.DOScale(ACTIVE_VIEW_SCALE, TWEEN_TIME);
                
                _currentView = activeView;
                
                foreach (GameObject view in views)
                {
                    view.SetActive(activeView == view);
                    view.transform.parent.gameObject.SetActive(view.activeSelf);
                }
            }
        }

        private void TurnOffCurrentView()
        {
            // Stays blocked until the shrink completes; the callback then hides the current view,
            // its parent and groupsParent through ToggleView.
            _changeBlocked = true;
                    
            groupsParent.transform.DOComplete();
            groupsParent.transform.DOScale(0f, TWEEN_TIME).OnComplete(() =>
            {
                _changeBlocked = false;
                // ToggleView flips the state, so the activeSelf check keeps it from reopening a
                // view that is already hidden.
                if (_currentView != null && _currentView.activeSelf) ToggleView(_currentView);
            });
        }

        private void TurnOffMenu()
        {
            TurnOffCurrentView();
            
            // Every button goes back to the current theme's normal colour, since closing the shop
            // leaves no category selected.
            foreach (Button button in buttons)
            {
                button.image.color = _currentTheme == ThemeSwitchButton.Theme.DefaultMode ? normalButtonColor : darkNormalButtonColor;
            }
        }

        private void ToggleView(GameObject view)
        {
            if(view == null) return;
            
            // Flips the view, then sets its parent and groupsParent to match the view's new state.
            view.SetActive(!view.activeSelf);
            
            view.transform.parent.gameObject.SetActive(view.activeSelf);
            groupsParent.SetActive(view.activeSelf);
        }
        
        private void SetActiveButton(Button currentButton)
        {
            if (_changeBlocked)
            {
                return;
            }
            
            if (_currentTheme == ThemeSwitchButton.Theme.DefaultMode)
            {
                // A button in the normal colour is highlighted, and a button in any other colour
                // returns to normal. The comparison is exact, so a button showing the other
                // theme's colour counts as not normal.
                currentButton.image.color = currentButton.image.color == normalButtonColor ? activeButtonColor : normalButtonColor;
            }
            else 
            {
                currentButton.image.color = currentButton.image.color == darkNormalButtonColor ? darkActiveButtonColor : darkNormalButtonColor;
            }
            
            IEnumerable<Button> otherButtons = buttons.Where(button =>  button != currentButton);
            
            foreach (Button button in otherButtons)
            {
                button.image.color = _currentTheme == ThemeSwitchButton.Theme.DefaultMode ? normalButtonColor : darkNormalButtonColor;
            }
        }

        private void OnDestroy()
        {
            LeftUIMenu.OnShopClosed -= TurnOffMenu;
            ThemeSwitchButton.OnThemeSwitched -= SetTheme;
        }
    }
}
