/*
 * Manages the save slot buttons and the thumbnails of the room selection menu. Buttons switch the
 * current save slot and stay disabled until SaveManager reports the game loaded. Before the main
 * menu opens, it hides the game canvas, captures a screenshot and stores it in the current slot's
 * image. It then raises OnScreenShotUpdated, which MainMenuUI uses to enter the MainMenu state.
 * Save slot numbers are 1-based, and each list lookup subtracts 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Saving;
using Screenshot;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu
{
    public class RoomsSelectionManager : MonoBehaviour
    {
        public static RoomsSelectionManager instance;

        public static event Action OnScreenShotUpdated;

        [SerializeField] private List<Button> saveButtons;
    
        [SerializeField] private List<SaveSlot> saveSlots;

        [SerializeField] private Canvas gameCanvas;
    
        public List<SaveSlot> GetSaveSlots => saveSlots;
    
        private void Awake()
        {
            instance = this;
        
            InitSaveButtons();
            
            MainMenuUI.OnBeforeMenuOpened += InvokeUpdateScreenShot;
            MainMenuUI.OnRoomsOpened += SetLastModifiedDate;
            
            SaveManager.OnSave += SetLastModifiedDate;
            SaveManager.OnGameLoaded += OnGameLoaded;
        }

        private void InitSaveButtons()
        {
            for (int i = 0; i < saveButtons.Count; i++)
            {
                // The index is copied into a loop-local variable so that each lambda captures its
                // own value; button 0 selects slot 1.
                int index = i + 1;
                saveButtons[i].onClick.AddListener(() =>
                {
                    ChangeCurrentSaveSlot(index);
                });
            }            
        }

        private void ChangeCurrentSaveSlot(int index)
        {
            // All buttons are disabled until OnGameLoaded re-enables them, so a second slot change
            // cannot start while a load is running.
            SetButtonsActiveState(false);
            
            SaveManager.instance.ChangeCurrentSaveSlot(index);
        }

        private void OnGameLoaded()
        {
            SetButtonsActiveState(true);
        }

        private void SetButtonsActiveState(bool activeState)
        {
            foreach (Button button in saveButtons)
            {
                button.enabled = activeState;
            }
        }

        private void SetLastModifiedDate()
        {
            // CurrentSaveSlot is 1-based, so slot 1 reads saveSlots[0].
            SaveSlot slot = saveSlots[SaveManager.CurrentSaveSlot - 1];
        
            var date = DateTime.Now.Date;
            // Only the calendar date is kept, formatted with the current culture's short date
            // pattern.
            slot.SetDate(date.ToShortDateString());
        }

        private void InvokeUpdateScreenShot()
        {
            StartCoroutine(UpdateScreenShot());
        }

        private IEnumerator UpdateScreenShot()
        {
            gameCanvas.enabled = false;
        
            int index = SaveManager.CurrentSaveSlot - 1;

            // Two end-of-frame waits pass before the image is read from ScreenshotTaker.texture2D;
            // the capture is only requested here.
            ScreenshotTaker.instance.InvokeTakeScreenShot(false);
        
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            saveSlots[index].SetImage(ScreenshotTaker.texture2D);
        
            // MainMenuUI switches to the MainMenu state on this event, so the menu opens only
            // after the thumbnail has been set.
            OnScreenShotUpdated?.Invoke();
        }

        private void OnDestroy()
        {
            MainMenuUI.OnBeforeMenuOpened -= InvokeUpdateScreenShot;
            MainMenuUI.OnRoomsOpened -= SetLastModifiedDate;
            
            SaveManager.OnSave -= SetLastModifiedDate;
            SaveManager.OnGameLoaded -= OnGameLoaded;
        }
    }
}
