/*
 * Shows a brief pop-up label around each save: one label for SaveManager's before-autosave event,
 * another for its save event. Each label fades in from transparent, holds for two seconds, then
 * fades out. Handlers are attached in Awake and detached in OnDestroy, so the static events stop
 * calling this object once it is gone.
 */
using DG.Tweening;
using Saving;
using TMPro;
using UnityEngine;

namespace UI
{
    public class AutoSaveUI : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.25f;
        private const float STAY_TIME = 2f;
        /// <summary>
        /// Fully transparent white, used as both the start and the end colour of every fade.
        /// </summary>
        private Color _disabledColor = new(1, 1, 1, 0);
    
        [SerializeField]
        private TextMeshProUGUI beforeAutoSaveText;
        [SerializeField]
        private TextMeshProUGUI autoSaveText;
    
        private void Awake ()
        {
            SaveManager.OnBeforeAutoSave += ShowBeforeAutoSavePopUp;
            SaveManager.OnSave += ShowAutoSavePopUp;
        }

        private void ShowBeforeAutoSavePopUp()
        {
            // Killing first restarts the sequence if the event fires again mid-fade, so an older
            // delayed fade-out cannot hide the new pop-up early.
            beforeAutoSaveText.DOKill();
            beforeAutoSaveText.color = _disabledColor;
            beforeAutoSaveText.DOColor(Color.white, TWEEN_TIME).OnComplete(() =>
            {
                beforeAutoSaveText.DOColor(_disabledColor, TWEEN_TIME).SetDelay(STAY_TIME);
            });
        }
    
        private void ShowAutoSavePopUp()
        {
            autoSaveText.DOKill();
            autoSaveText.color = _disabledColor;
            autoSaveText.DOColor(Color.white, TWEEN_TIME).OnComplete(() =>
            {
                autoSaveText.DOColor(_disabledColor, TWEEN_TIME).SetDelay(STAY_TIME);
            });
        }

        private void OnDestroy()
        {
            SaveManager.OnBeforeAutoSave -= ShowBeforeAutoSavePopUp;
            SaveManager.OnSave -= ShowAutoSavePopUp;
        }
    }
}
