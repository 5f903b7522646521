/*
 * Plays the shared click sound when a pointer presses this object and the hover sound when it
 * enters.
 */
using Audio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Tweening
{
    public class ButtonAudioNew : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            // The sound plays on press rather than release, so it also plays when the press is
            // dragged off and cancelled.
            AudioManager.instance.PlaySound(AudioClipType.Click);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            AudioManager.instance.PlaySound(AudioClipType.Hover);
        }
    }
}
