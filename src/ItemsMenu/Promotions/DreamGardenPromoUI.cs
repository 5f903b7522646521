/*
 * Shows a promotional panel once a game has loaded, fading it in only when the current UTC time is
 * past ReleaseDate, a saves folder already exists in persistent data, and PromoShown is false.
 * Closing the panel fades it out and marks it as shown, and SetPromoShown lets other code set that
 * flag directly.
 */
using System;
using System.IO;
using Saving;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UI.DreamGardenPromo
{
    public class DreamGardenPromoUI : MonoBehaviour
    {
        [SerializeField] private Button closeButton;
        [SerializeField] private CanvasGroup promoCanvasGroup;
        [SerializeField] private GameObject promoParent;
        
        private static readonly DateTime ReleaseDate = new DateTime(2025, 11, 3, 0, 0, 0, DateTimeKind.Utc);

        private const float TWEEN_TIME = 0.25f;
        public bool PromoShown
        {
            get;
            private set;
        }

        private void Awake()
        {
            closeButton.onClick.AddListener(OnCloseButtonClicked);
            SaveManager.OnGameLoaded += OnGameLoaded;
        }

        private void OnCloseButtonClicked()
        {
            // Clicks stop being caught at once, before the fade-out finishes and the parent is
            // deactivated.
            promoCanvasGroup.blocksRaycasts = false;
            promoCanvasGroup.DOFade(0,TWEEN_TIME).OnComplete(() => promoParent.gameObject.SetActive(false));
            PromoShown = true;
        }

        private void OnGameLoaded()
        {
            if (DateTime.UtcNow <= ReleaseDate)
            {
                Debug.Log("Date");
                return;
            }
            // A missing saves folder is treated as a first run, so new players do not see the
            // panel.
            if (!Directory.Exists(Application.persistentDataPath+"/saves/"))
            {
                Debug.Log("FirstRun");
                return;
            }
            if (PromoShown)
            {
                Debug.Log("AlreadyShown");
                return;
            }
            promoCanvasGroup.gameObject.SetActive(true);
            promoCanvasGroup.blocksRaycasts = true;
            // Alpha is reset to zero so the fade always starts from invisible.
            promoCanvasGroup.alpha = 0;
            promoCanvasGroup.DOFade(1,TWEEN_TIME);
        }

        public void SetPromoShown(bool shown)
        {
            PromoShown = shown;   
        }

        private void OnDestroy()
        {
            SaveManager.OnGameLoaded -= OnGameLoaded;
        }
    }
}
