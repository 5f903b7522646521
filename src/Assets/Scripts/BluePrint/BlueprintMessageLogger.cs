/*
 * Shows a localized blueprint message in a pop-up that plays an error sound, pops in with a slight
 * overshoot and then fades out. Show fills the label, stops any running scale tween and starts the
 * scale-in, then resets the colors and starts a delayed fade, so each new message restarts the
 * whole animation.
 */
using Audio;
using DG.Tweening;
using Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BluePrint
{
    public class BlueprintMessageLogger : MonoBehaviour
    {
        [SerializeField]
        private BlueprintLocalization localization;
        [SerializeField]
        private Image popUpMessage;
        [SerializeField]
        private TextMeshProUGUI text;

        private const float EXTRA_SCALE = 1.1f;
        private const float NORMAL_SCALE = 1f;
        private const float TWEEN_TIME = 0.25f;
        private const float EXTRA_SCALE_TIME = 0.1f;

        private const float OPACITY_TWEEN_TIME = 0.5f;

        private const float DELAY_BEFORE_OPACITY = 2f;

        public void Show(BlueprintMessage message)
        {
            text.text = localization.GetLocalizedText(message);
            HideMessage();
            ShowMessage();
        }

        private void HideMessage()
        {
            popUpMessage.transform.DOComplete();
            popUpMessage.transform.DOScale(0f, TWEEN_TIME);
        }
        private void ShowMessage()
        {
            // Completing pending fades first makes an old fade jump to its end and stop, so it
            // cannot keep fading the colors reset below.
            popUpMessage.DOComplete();
            text.DOComplete();
            popUpMessage.color = Color.white;
            text.color = Color.white;
            AudioManager.instance.PlaySound(AudioClipType.BlueprintError);
            popUpMessage.transform.DOScale(EXTRA_SCALE, TWEEN_TIME).OnComplete(() => popUpMessage.transform.DOScale(NORMAL_SCALE, EXTRA_SCALE_TIME));
            Color endColor = new Color(Color.white.r, Color.white.g, Color.white.b, 0f);
            // With the 2 s delay and the 0.5 s tween, the image and the label both become fully
            // transparent 2.5 s after Show.
            popUpMessage.DOColor(endColor, OPACITY_TWEEN_TIME).SetDelay(DELAY_BEFORE_OPACITY);
            text.DOColor(endColor, OPACITY_TWEEN_TIME).SetDelay(DELAY_BEFORE_OPACITY);
        }
    }
}
