/*
 * Runs the left-side menu: one button switches the game to the blueprint state, and the shop
 * button slides a group of child buttons in or out. Each toggle starts a coroutine that flips the
 * open state, raises OnShopClosed when closing, sets the children's interactable flag and moves
 * them one at a time with a short stagger. Further toggles are ignored until that coroutine
 * finishes.
 */
using System;
using System.Collections;
using DG.Tweening;
using GeneralSystems;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UIMenus
{
    public class LeftUIMenu : MonoBehaviour
    {
        [SerializeField]
        private Button shopButton;
        [SerializeField]
        private Button bluePrintButton;
        
        [SerializeField]
        private Transform buttonsParent;

        /// <summary>
        /// Counted once in Awake, so children added to buttonsParent later are not animated.
        /// </summary>
        private int _shopChildCount;
        
        private bool _shopOpened;
        /// <summary>
        /// Stays set through the whole staggered sequence, so a second click cannot start an
        /// overlapping coroutine.
        /// </summary>
        private bool _openingBlocked;
        
        /// <summary>
        /// Static, so subscribers such as ItemsSelection hear it from any instance and must
        /// unsubscribe themselves.
        /// </summary>
        public static event Action OnShopClosed;
        
        private const float BUTTONS_CLOSED_POSITION = -280f; 
        private const float BUTTONS_OPENED_POSITION = 0f; 
        private const float BUTTONS_OFFSET = 80f; 
        private const int BUTTONS_IN_ROW = 3;

        private const float TWEEN_TIME = 0.25f;

        private const float DELAY_BETWEEN_BUTTONS = 0.025f;

        private void Awake()
        {
            shopButton.onClick.AddListener(ToggleShop);
            bluePrintButton.onClick.AddListener(OpenBlueprint);
            
            _shopChildCount = buttonsParent.transform.childCount;
        }

        private void OpenBlueprint()
        {
            GameManager.UpdateGameState(GameState.BluePrint);
        }

        private void ToggleShop()
        {
            if(_openingBlocked) return;
            
            // The target is chosen from the state before the coroutine flips it, so an open shop
            // slides to the closed position.
            StartCoroutine(TweenButtons(_shopOpened ? BUTTONS_CLOSED_POSITION : BUTTONS_OPENED_POSITION));
        }

        private IEnumerator TweenButtons(float endValue)
        {
            _shopOpened = !_shopOpened;

            _openingBlocked = true;
            
            // The state is flipped first, so OnShopClosed fires before any button starts to move.
            if(!_shopOpened) OnShopClosed?.Invoke();

            int counter = 0;

            for (int i = 0; i < _shopChildCount; i++)
            {
                // Every child must have a Button component, otherwise GetComponent returns null
                // and this line throws.
                buttonsParent.GetChild(i).GetComponent<Button>().interactable = _shopOpened;
            }
            
            for (int i = 0; i < _shopChildCount; i++)
            {
                // Children are laid out in rows of three, with offsets 0, 80 and 160 within each
                // row. Example: when opening, children 0 to 5 go to x 0, 80, 160, 0, 80, 160; when
                // closing, to -280, -200, -120, repeating.
                float xPosition = endValue + BUTTONS_OFFSET * counter;

                counter += 1;
                
                if (counter == BUTTONS_IN_ROW)
                {
                    counter = 0;
                }

                buttonsParent.GetChild(i).DOLocalMoveX(xPosition, TWEEN_TIME);

                // With six children the waits add up to 0.15 s, so the block is lifted once the
                // last move has started but before its 0.25 s tween ends.
                yield return new WaitForSeconds(DELAY_BETWEEN_BUTTONS);
            }
            
            _openingBlocked = false;
        }
    }
}
