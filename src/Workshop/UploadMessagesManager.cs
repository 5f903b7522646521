/*
 * Shows timed error and notification messages in two canvas groups. Each show method raises a
 * static event carrying the message field for listeners, then kills the group's tweens and fades
 * it in. The fade-in's completion schedules the fade-out.
 */
using System;
using DG.Tweening;
using Localization;
using UnityEngine;

namespace Steam.Workshop
{
    public class UploadMessagesManager : MonoBehaviour
    {
        public static UploadMessagesManager instance;
        [SerializeField] private CanvasGroup errorCanvasGroup;
        [SerializeField] private CanvasGroup notificationCanvasGroup;
        private const float ACTIVE_ALPHA = 1f;
        private const float TWEEN_TIME = 0.25f;
        private const float HIDE_DELAY = 2f;

        private void Awake() => instance = this;

        public void ShowErrorMessage(WorkshopMessagesFields errorMessage)
        {
            OnNewErrorMessageSet?.Invoke(errorMessage);
            errorCanvasGroup.DOKill();
            ShowMessage(errorCanvasGroup);
        }

        public void ShowNotificationMessage(WorkshopMessagesFields message)
        {
            OnNewNotificationMessageSet?.Invoke(message);
            notificationCanvasGroup.DOKill();
            ShowMessage(notificationCanvasGroup);
        }

        /// <summary>
        /// Fades to alpha 1 over 0.25 s, waits 2 s, then fades to 0 over 0.25 s, about 2.5 s in
        /// all. Because DOKill runs first, a new message cancels a pending fade-out and restarts
        /// the cycle.
        /// </summary>
        private void ShowMessage(CanvasGroup canvasGroup)
        {
            canvasGroup.DOFade(ACTIVE_ALPHA, TWEEN_TIME)
                .OnComplete(() => { HideMessage(canvasGroup); });
        }

        private void HideMessage(CanvasGroup canvasGroup)
        {
            canvasGroup.DOFade(0, TWEEN_TIME).SetDelay(HIDE_DELAY);
        }

        public static event Action<WorkshopMessagesFields> OnNewErrorMessageSet;
        public static event Action<WorkshopMessagesFields> OnNewNotificationMessageSet;
    }
}
