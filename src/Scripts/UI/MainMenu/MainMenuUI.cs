/*
 * Drives the in-game main menu: sliding the menu panel in and out, and swapping between four
 * sub-panels (settings, room selection, workshop, credits) that pop open with a scale overshoot. A
 * set of news panels is shown whenever no sub-panel is open and hidden while one is. The menu
 * opens in stages. Escape or the open button raises OnBeforeMenuOpened. RoomsSelectionManager
 * answers by capturing a screenshot and raising OnScreenShotUpdated. That sets the MainMenu game
 * state, and the state-change handler finally calls OpenMenu. Play reverses this: the panel slides
 * away, and only then does the state become Placing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GeneralSystems;
using Placing;
using RoomCustomization;
using CustomImagesUpload;
using Saving;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu
{
    public class MainMenuUI : MonoBehaviour
    {
        public static event Action OnMenuClosed;
        public static event Action OnMenuOpened;
        /// <summary>
        /// Raised before the menu is shown, both from Escape in Update and from the open-menu
        /// button; RoomsSelectionManager subscribes to it to start its screenshot.
        /// </summary>
        public static event Action OnBeforeMenuOpened;
        public static event Action OnRoomsOpened;
    
        [SerializeField] private Button openMenuButton;

        [SerializeField] private Button playButton;
    
        [SerializeField] private Button openSettingsButton;
        [SerializeField] private Button closeSettingsButton;
    
        [SerializeField] private Button exitButton;
    
        [SerializeField] private Button openRoomSelectionButton;
        [SerializeField] private Button closeRoomSelectionButton;
    
        [SerializeField] private Button openWorkshopButton;
        [SerializeField] private Button closeWorkshopButton;
    
        [SerializeField] private Button openCreditsButton;
        [SerializeField] private Button closeCreditsButton;

        [SerializeField] private RectTransform menuPanel;
        [SerializeField] private RectTransform settingsPanel;
        [SerializeField] private RectTransform roomSelectionPanel;
        [SerializeField] private RectTransform workshopPanel;
        [SerializeField] private RectTransform creditsPanel;
        [SerializeField] private RectTransform videoGuidePanel;
        [SerializeField] private RectTransform newUpdatePanel;
        [SerializeField] private RectTransform demoPanel;
        [SerializeField] private RectTransform dlcPanel;

        [SerializeField] private Scrollbar roomsScrollbar;
        [SerializeField] private Scrollbar creditsScrollbar;

        private const float ExtraScale = 1.1f;
        private const float NormalScale = 1f;
        
        private const float TweenTime = 0.25f;
        private const float ExtraScaleTime = 0.1f;

        private const float NewsExtraScale = 0.8f;
        private const float NewsNormalScale = 0.75f;

        private const float DlcOpenHeight = -75f;
        private const float DlcClosedHeight = -500f;

        private const float DlcOpenTime = 1f;
        
        /// <summary>
        /// Static so that other systems can read it; Update uses it to ignore Escape while the menu
        /// is already open. OpenMenu sets it true and CloseMenu sets it false.
        /// </summary>
        public static bool menuOpened;
    
        /// <summary>
        /// These flags tell each Toggle method whether to open or close its panel. Every Open
        /// method clears the other three through their Close methods, so at most one flag is true
        /// after any open.
        /// </summary>
        private bool _settingsOpened;
        private bool _roomSelectionOpened;
        private bool _workshopOpened;
        private bool _creditsOpened;

        /// <summary>
        /// Steam DLC ids checked once in Start to decide whether the DLC advert panel stays
        /// visible.
        /// </summary>
        [SerializeField] private List<AppId_t> dlcAppIDs;
    
        private void Awake()
        {
            exitButton.onClick.AddListener(Exit);
        
            // The open button does not open the menu directly; it only raises OnBeforeMenuOpened,
            // and the menu opens after the screenshot chain reaches the MainMenu state.
            openMenuButton.onClick.AddListener(ChangeStateToMainMenu);
            playButton.onClick.AddListener(CloseMenu);
        
            openSettingsButton.onClick.AddListener(ToggleSettings);
            closeSettingsButton.onClick.AddListener(CloseSettings);
        
            openRoomSelectionButton.onClick.AddListener(ToggleRoomSelection);
            closeRoomSelectionButton.onClick.AddListener(CloseRoomSelection);
        
            openWorkshopButton.onClick.AddListener(ToggleWorkshop);
            closeWorkshopButton.onClick.AddListener(CloseWorkshop);
            
            openCreditsButton.onClick.AddListener(ToggleCredits);
            closeCreditsButton.onClick.AddListener(CloseCredits);

            GameManager.OnGameStateChanged += OpenMenuOnGameStateChanged;
            // Switching save slot closes the room selection panel, which also brings the news
            // panels back.
            SaveManager.OnSaveSlotChanged += CloseRoomSelection;

            RoomsSelectionManager.OnScreenShotUpdated += ChangeStateToMainMenuAfterScreenshot;
        }

        private void Start()
        {
            // BIsDlcInstalled is asked for each id, and the panel is hidden only when every answer
            // is true. Because All returns true for an empty sequence, an empty list also hides
            // the panel.
            bool allDlcsBought = dlcAppIDs.Select(SteamApps.BIsDlcInstalled).All(isBought => isBought);
            if (!allDlcsBought) return;
            Debug.Log("All DLC bought");
            dlcPanel.gameObject.SetActive(false);
        }

        private void OpenMenuOnGameStateChanged(GameState state)
        {
            if (state == GameState.MainMenu) OpenMenu();
        }

        private void Update()
        {
            // Escape opens the menu only when nothing else is using the key or the screen. That
            // means no object is hovered or selected, wall and floor painting are off, the menu is
            // closed, no screenshot is in progress, the game is not in the start menu, and the
            // custom image upload is closed.
            bool isAllowed = Input.GetKeyDown(KeyCode.Escape) &&
                             !PlacingObjects.isHoveringObject &&
                             !ObjectSelecting.objectSelected &&
                             !WallsPainting.PaintingWallsActive &&
                             !FloorPainting.PaintingFloorsActive &&
                             !menuOpened &&
                             GameManager.CurrentState != GameState.Screenshotting &&
                             GameManager.CurrentState != GameState.StartMenu &&
                             !CustomImageUploadState.IsOpened;

            if (!isAllowed) return;
            OnBeforeMenuOpened?.Invoke();
            // This sets the state directly, while the screenshot started by OnBeforeMenuOpened
            // sets MainMenu again when it finishes.
            GameManager.UpdateGameState(GameState.MainMenu);
        }
    
        private void OpenMenu()
        {
            // DOComplete finishes any unfinished close slide first, so the panel always moves to x
            // 0 from a settled position.
            menuOpened = true;
        
            menuPanel.DOComplete();

            menuPanel.DOMoveX(0, TweenTime);

            dlcPanel.DOComplete();
            // The DLC panel is snapped to its closed height so that ShowNews below starts its
            // bounce from there each time the menu opens.
            dlcPanel.anchoredPosition = new Vector2(dlcPanel.anchoredPosition.x, DlcClosedHeight);
            
            ShowNews();
            
            OnMenuOpened?.Invoke();
        }

        private void ChangeStateToMainMenu()
        {
            OnBeforeMenuOpened?.Invoke();
        }

        /// <summary>
        /// Final link of the opening chain: once RoomsSelectionManager has stored the screenshot,
        /// this switches to MainMenu, and OpenMenuOnGameStateChanged then opens the menu.
        /// </summary>
        private void ChangeStateToMainMenuAfterScreenshot()
        {
            GameManager.UpdateGameState(GameState.MainMenu);
        }

        private void CloseMenu()
        {
            menuOpened = false;
            
            menuPanel.DOComplete();

            // The Placing state and OnMenuClosed wait for the slide to finish, so listeners react
            // only once the panel is out of view.
            menuPanel.DOMoveX(DlcClosedHeight, TweenTime).OnComplete(() =>
            {
                GameManager.UpdateGameState(GameState.Placing);
                OnMenuClosed?.Invoke();
            });
            // Each Close call below runs ShowNews, so HideNews has to come last to leave the news
            // hidden while the menu is gone.
            CloseSettings();
            CloseRoomSelection();
            CloseWorkshop();
            CloseCredits();
            
            HideNews();
        }

        /// <summary>
        /// Each Toggle checks its flag, so the same button both opens and closes its panel.
        /// </summary>
        private void ToggleSettings()
        {
            if (_settingsOpened)
                CloseSettings();
            else
                OpenSettings();
        }

        private void OpenSettings()
        {
            CloseRoomSelection();
            CloseWorkshop();
            CloseCredits();
            
            // HideNews runs after the three Close calls because each of them calls ShowNews; in
            // the reverse order the news would reappear behind the settings.
            HideNews();
            
            _settingsOpened = true;
        
            // DOKill stops a close tween that is still shrinking the panel, so it cannot override
            // the new open tween.
            settingsPanel.transform.DOKill();

            // The panel grows to 1.1 in 0.25 s, then settles back to 1 in 0.1 s, giving a small
            // overshoot.
            settingsPanel.transform.DOScale(ExtraScale, TweenTime).OnComplete(() =>
            {
                settingsPanel.transform.DOScale(NormalScale, ExtraScaleTime);
            });
        }

        private void CloseSettings()
        {
            ShowNews();
            
            _settingsOpened = false;
        
            settingsPanel.transform.DOKill();

            settingsPanel.transform.DOScale(0, TweenTime);        
        }
    
        private void ToggleRoomSelection()
        {
            if (_roomSelectionOpened)
                CloseRoomSelection();
            else
                OpenRoomSelection();
        }

        private void OpenRoomSelection()
        {
            // Raised before the panel opens; RoomsSelectionManager uses it to stamp today's date
            // on the current slot.
            OnRoomsOpened?.Invoke();
            
            CloseSettings();
            CloseWorkshop();
            CloseCredits();

            HideNews();
            
            _roomSelectionOpened = true;
        
            roomSelectionPanel.transform.DOKill();

            roomSelectionPanel.transform.DOScale(ExtraScale, TweenTime).OnComplete(() =>
            {
                roomSelectionPanel.transform.DOScale(NormalScale, ExtraScaleTime).OnComplete(() =>
                {
                    // The scrollbar is reset to 1 and re-enabled only after the open animation
                    // ends; CloseRoomSelection disables it while the panel is shrinking.
                    roomsScrollbar.value = 1;
                    roomsScrollbar.enabled = true;
                });
             });
        }

        private void CloseRoomSelection()
        {
            ShowNews();
            
            _roomSelectionOpened = false;
            
            roomsScrollbar.enabled = false;
        
            roomSelectionPanel.transform.DOKill();

            roomSelectionPanel.transform.DOScale(0, TweenTime).OnComplete(() =>
            {
                // The value is set to 1 again once the panel reaches zero scale, so the list
                // starts from the same position on the next open.
                roomsScrollbar.value = 1;
            });
        }
    
        private void ToggleWorkshop()
        {
            if (_workshopOpened)
                CloseWorkshop();
            else
                OpenWorkshop();
        }

        private void OpenWorkshop()
        {
            CloseRoomSelection();
            CloseSettings();
            CloseCredits();
            
            HideNews();
            
            _workshopOpened = true;
        
            workshopPanel.transform.DOKill();

            workshopPanel.transform.DOScale(ExtraScale, TweenTime).OnComplete(() =>
            {
                workshopPanel.transform.DOScale(NormalScale, ExtraScaleTime);
            });
        }

        private void CloseWorkshop()
        {
            ShowNews();
            
            _workshopOpened = false;
        
            workshopPanel.transform.DOKill();

            workshopPanel.transform.DOScale(0, TweenTime);
        }
        
        private void ToggleCredits()
        {
            if (_creditsOpened)
                CloseCredits();
            else
                OpenCredits();
        }

        private void OpenCredits()
        {
            CloseSettings();
            CloseRoomSelection();
            CloseWorkshop();
            
            HideNews();
            
            _creditsOpened = true;
        
            creditsPanel.transform.DOKill();

            creditsPanel.transform.DOScale(ExtraScale, TweenTime).OnComplete(() =>
            {
                creditsPanel.transform.DOScale(NormalScale, ExtraScaleTime).OnComplete(() =>
                {
                    // Credits use the same scrollbar handling as room selection: reset to 1 and
                    // enabled only when fully open.
                    creditsScrollbar.value = 1;
                    creditsScrollbar.enabled = true;
                });
            });
        }

        private void CloseCredits()
        {
            ShowNews();
            
            _creditsOpened = false;
            
            creditsScrollbar.enabled = false;
        
            creditsPanel.transform.DOKill();

            creditsPanel.transform.DOScale(0, TweenTime).OnComplete(() =>
            {
                creditsScrollbar.value = 1;
            });
        }

        /// <summary>
        /// Every sub-panel Close method calls this, so closing several panels in a row restarts
        /// these tweens each time; DOKill inside keeps only the latest one.
        /// </summary>
        private void ShowNews()
        {
            ShowNewsPanel(videoGuidePanel);
            ShowNewsPanel(newUpdatePanel);
            ShowNewsPanel(demoPanel);
            
            dlcPanel.DOKill();
            // Unlike the other news panels, the DLC panel slides vertically to height -75 over one
            // second with a bouncing ease, instead of scaling.
            dlcPanel.DOMoveY(DlcOpenHeight, DlcOpenTime).SetEase(Ease.OutBounce);
        }

        private void ShowNewsPanel(RectTransform rectTransform)
        {
            rectTransform.DOKill();

            // News panels rest at 0.75 scale, not 1, and overshoot to 0.8 before settling.
            rectTransform.DOScale(NewsExtraScale, TweenTime).OnComplete(() =>
            {
                rectTransform.DOScale(NewsNormalScale, ExtraScaleTime);
            });
        }

        private void HideNews()
        {
            HideNewsPanel(videoGuidePanel);
            HideNewsPanel(newUpdatePanel);
            HideNewsPanel(demoPanel);

            dlcPanel.DOKill();
            // Hiding drops the DLC panel back to height -500 in 0.25 s, much faster than its
            // one-second bounce in.
            dlcPanel.DOMoveY(DlcClosedHeight, TweenTime);
        }

        private void HideNewsPanel(RectTransform rectTransform)
        {
            rectTransform.DOKill();

            rectTransform.DOScale(0, TweenTime);
        }

        private void Exit()
        {
            Application.Quit();
        }

        private void OnDestroy()
        {
            // The events are static and outlive this component, so the handlers are removed here
            // to stop them being called on a destroyed object.
            GameManager.OnGameStateChanged -= OpenMenuOnGameStateChanged;
            SaveManager.OnSaveSlotChanged -= CloseRoomSelection;
            RoomsSelectionManager.OnScreenShotUpdated -= ChangeStateToMainMenuAfterScreenshot;
        }
    }
}
