/*
 * Drives the blueprint editing overlay. It slides the overlay in or out whenever GameManager
 * reports a state change, switches between placing and blueprint on Tab, and tints the pencil and
 * eraser buttons to match DrawingStateManager's state. The delete buttons never act directly. They
 * open one shared confirmation panel whose yes button is rebound each time to the chosen action,
 * and that action raises static events for other systems to handle. Leaving the blueprint, by
 * button or by Tab, only succeeds when LineDrawer.instance.TryCreateRoom returns true.
 */
using Audio;
using DG.Tweening;
using GeneralSystems;
using UnityEngine;
using UnityEngine.UI;
using UI.MainMenu;

namespace BluePrint
{
    public class BlueprintUI : MonoBehaviour
    {
        [SerializeField] private Canvas blueprintCanvas;
        [SerializeField] private RectTransform blueprintOverlay;
        [SerializeField] private Button pencilButton;
        [SerializeField] private Button eraserButton;
        [SerializeField] private Button deleteAllButton;
        [SerializeField] private Button leaveBlueprintButton;
        [SerializeField] private Button deleteAllFurnitureButton;
        [SerializeField] private Image pencilIcon;
        [SerializeField] private Image eraserIcon;
        [SerializeField] private Image deleteAllIcon;
        [SerializeField] private Image deleteFurnitureIcon;
        [SerializeField] private GameObject confirmationPanel;
        [SerializeField] private Button yesConfirmationButton;
        [SerializeField] private Button noConfirmationButton;
        [SerializeField] private GameObject deleteAllFurnitureText;
        [SerializeField] private GameObject deleteAllText;
        [SerializeField] private Color darkColor;

        /// <summary>
        /// Duration in seconds shared by the overlay slide, the button tints and the confirmation
        /// panel scale tweens.
        /// </summary>
        private const float TWEEN_TIME = 0.25f; //Recommended: 0.25f
        /// <summary>
        /// HideUI compares Time.time with this, so a close within the first 5 seconds after
        /// startup, such as a state change during loading, raises no OnBlueprintClosed.
        /// </summary>
        private const float DELAY_BEFORE_ACHIEVEMENT = 5f;

        /// <summary>
        /// Chooses which text the confirmation panel shows and which action its yes button runs.
        /// </summary>
        public enum ConfirmationPanelType
        {
            DeleteAll,
            DeleteFurniture
        }

        /// <summary>
        /// These events are static, so subscribers need no reference to this instance;
        /// OnBeforeDeleteAllPressed is always raised just before OnDeleteAllPressed.
        /// </summary>
        public static event System.Action OnBlueprintClosed; 
        public static event System.Action OnDeleteAllPressed;
        public static event System.Action OnDeleteFurniturePressed;
        public static event System.Action OnBeforeDeleteAllPressed;

        private bool _confirmationPanelOpened;

        /// <summary>
        /// Subscribing in Awake means state changes raised from other objects' Start, such as
        /// DrawingStateManager setting Idle, already reach ChangeIcons.
        /// </summary>
        private void Awake()
        {
            pencilButton.onClick.AddListener(SelectPencil);
            eraserButton.onClick.AddListener(SelectEraser);
            // The delete buttons only open the confirmation panel and briefly flash themselves;
            // deletion waits for the yes button.
            deleteAllButton.onClick.AddListener(() =>
            {
                OpenConfirmationPanel(ConfirmationPanelType.DeleteAll);
                StartCoroutine(TweenButton(deleteAllButton, deleteAllIcon));
            });
            deleteAllFurnitureButton.onClick.AddListener(() =>
            {
                OpenConfirmationPanel(ConfirmationPanelType.DeleteFurniture);
                StartCoroutine(TweenButton(deleteAllFurnitureButton, deleteFurnitureIcon));
            });
            leaveBlueprintButton.onClick.AddListener(TryLeaveBlueprint);
            noConfirmationButton.onClick.AddListener(CloseConfirmationPanel);
            
            // Keeps the tool tints in sync with every drawing state change, including those
            // DrawingStateManager makes from mouse buttons.
            DrawingStateManager.OnStateChanged += ChangeIcons;
            GameManager.OnGameStateChanged += TurnBlueprint;
        }

        private void Start()
        {
            // The panel starts hidden and appears only through OpenConfirmationPanel.
            confirmationPanel.SetActive(false);
        }

        private void Update()
        {
            // Tab is ignored while the main menu is open or during screenshotting. From Placing it
            // opens the blueprint at once; from any other state a valid room must be built first.
            if(Input.GetKeyDown(KeyCode.Tab) && MainMenuUI.menuOpened == false && GameManager.CurrentState != GameState.Screenshotting)
            {
                if(GameManager.CurrentState == GameState.Placing)
                {
                    GameManager.UpdateGameState(GameState.BluePrint);
                }
                else
                {
                    // If no room can be created, the state stays unchanged and the blueprint
                    // remains open.
                    if (LineDrawer.instance.TryCreateRoom())
                    {
                        GameManager.UpdateGameState(GameState.Placing);
                    }
                }
            }
        }

        /// <summary>
        /// Any state other than BluePrint hides the overlay, so HideUI also runs on changes between
        /// two non-blueprint states.
        /// </summary>
        private void TurnBlueprint(GameState state)
        {
            if (state == GameState.BluePrint)
            {
                ShowUI();
            }
            else
            {
                HideUI();
            }
        }

        private void ShowUI()
        {
            blueprintCanvas.enabled = true;
            // Killing an unfinished hide tween stops its OnComplete, so the canvas is not disabled
            // again after being enabled here.
            blueprintOverlay.DOKill();
            blueprintOverlay.DOLocalMove(Vector3.zero, TWEEN_TIME);
            AudioManager.instance.PlaySound(AudioClipType.BlueprintOpening);
        }

        private void HideUI()
        {
            blueprintOverlay.DOKill();
            // The canvas is disabled only once the slide down by 1000 units ends, so the slide
            // stays visible.
            blueprintOverlay.DOLocalMove(new Vector3(0, -1000), TWEEN_TIME).OnComplete(() => blueprintCanvas.enabled = false);
            // The canvas is still enabled here because disabling waits for the tween; it is false
            // only once the overlay is fully hidden, so later non-blueprint state changes don't
            // raise OnBlueprintClosed again.
            if (Time.time >= DELAY_BEFORE_ACHIEVEMENT && blueprintCanvas.enabled)
            {
                OnBlueprintClosed?.Invoke();
            }

            // The confirmation panel is switched off at once, without a tween.
            confirmationPanel.SetActive(false);
        }

        /// <summary>
        /// Same room check as the Tab path in Update.
        /// </summary>
        private void TryLeaveBlueprint()
        {
            if (LineDrawer.instance.TryCreateRoom())
            {
                GameManager.UpdateGameState(GameState.Placing);
            }
        }

        /// <summary>
        /// Only the static state is set here; the tints update through OnStateChanged and
        /// ChangeIcons.
        /// </summary>
        private void SelectPencil()
        {
            DrawingStateManager.CurrentState = DrawingState.DrawingWall;
        }
        
        private void SelectEraser()
        {
            DrawingStateManager.CurrentState = DrawingState.Erasing;
        }

        private void ChangeIcons(DrawingState state)
        {
            // Idle counts as the pencil being selected, because a left click from Idle starts
            // drawing walls. Any other state deselects both tools.
            if (state == DrawingState.Idle || state == DrawingState.DrawingWall)
            {
                SelectButton(pencilButton, pencilIcon);
                DeselectButton(eraserButton, eraserIcon);
            }
            else if(state == DrawingState.Erasing)
            {
                SelectButton(eraserButton, eraserIcon);
                DeselectButton(pencilButton, pencilIcon);
            }
            else
            {
                DeselectButton(pencilButton, pencilIcon);
                DeselectButton(eraserButton, eraserIcon);
            }
        }

        /// <summary>
        /// Selected means dark background and white icon; DeselectButton does the reverse. Killing
        /// running tweens first keeps an older colour tween from overriding this one.
        /// </summary>
        private void SelectButton(Button button, Image icon)
        {
            button.DOKill();
            icon.DOKill();
            button.image.DOColor(darkColor, TWEEN_TIME);
            icon.DOColor(Color.white, TWEEN_TIME);
        }

        private void DeselectButton(Button button, Image icon)
        {
            button.DOKill();
            icon.DOKill();
            button.image.DOColor(Color.white, TWEEN_TIME);
            icon.DOColor(darkColor, TWEEN_TIME);
        }

        private void DeleteAll()
        {
            OnBeforeDeleteAllPressed?.Invoke();
            OnDeleteAllPressed?.Invoke();
        }

        private void DeleteFurniture()
        {
            OnDeleteFurniturePressed?.Invoke();
        }

        /// <summary>
        /// Flashes a delete button: it is selected and both tools are deselected, then after 0.125
        /// seconds (0.5 / 4) it is deselected. Setting Idle then re-selects the pencil through
        /// ChangeIcons.
        /// </summary>
        private System.Collections.IEnumerator TweenButton(Button button, Image icon)
        {
            SelectButton(button, icon);
            DeselectButton(pencilButton, pencilIcon);
            DeselectButton(eraserButton, eraserIcon);
            yield return new WaitForSeconds(0.5f / 4);
            DeselectButton(button, icon);
            DrawingStateManager.CurrentState = DrawingState.Idle;
        }

        private void OpenConfirmationPanel(ConfirmationPanelType confirmationPanelType)
        {
            _confirmationPanelOpened = true;
            deleteAllFurnitureText.SetActive(confirmationPanelType == ConfirmationPanelType.DeleteFurniture);
            deleteAllText.SetActive(confirmationPanelType == ConfirmationPanelType.DeleteAll);
            // Clearing old listeners means yes runs only the latest action; otherwise opening
            // delete all and then delete furniture would run both.
            yesConfirmationButton.onClick.RemoveAllListeners();
            
            switch (confirmationPanelType)
            {
                case ConfirmationPanelType.DeleteAll:
                    yesConfirmationButton.onClick.AddListener(() =>
                                                            {
                                                                CloseConfirmationPanel();
                                                                DeleteAll();
                                                            });
                    break;
                case ConfirmationPanelType.DeleteFurniture:
                    yesConfirmationButton.onClick.AddListener(() =>
                                                            {
                                                                CloseConfirmationPanel();
                                                                DeleteFurniture();
                                                            });
                    break;
                default:
                    break;
            }

            // The panel pops in from zero scale every time. The DOKill below stops a pending close
            // tween whose OnComplete would otherwise deactivate the reopened panel.
            confirmationPanel.transform.localScale = Vector3.zero;
            confirmationPanel.SetActive(true);
            confirmationPanel.transform.DOKill();
            confirmationPanel.transform.DOScale(Vector3.one, TWEEN_TIME);
        }

        private void CloseConfirmationPanel()
        {
            _confirmationPanelOpened = false;
            confirmationPanel.transform.DOKill();
            // The panel is deactivated only after it has shrunk, so the close animation is
            // visible.
            confirmationPanel.transform.DOScale(Vector3.zero, TWEEN_TIME).OnComplete(() =>
                                                                                     {
                                                                                         confirmationPanel.SetActive(false);
                                                                                     });
        }

        /// <summary>
        /// The events are static, so without unsubscribing they would keep calling into this
        /// destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            DrawingStateManager.OnStateChanged -= ChangeIcons;
            GameManager.OnGameStateChanged -= TurnBlueprint;
        }
    }
}
