/*
 * Scales a UI element wider when the pointer enters it and back when it leaves, playing the hover
 * sound on entry. Both handlers use the same quarter-second tween on the X scale only.
 */
using Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.MainMenu
{
    public class HoverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private const float TweenScale = 1.2f;
        private const float NormalScale = 1f;
        private const float TweenTime = 0.25f;
    
        public void OnPointerEnter(PointerEventData eventData)
        {
            // DOComplete jumps any running tween on this transform to its end, so a quick enter
            // and exit never leaves two scale tweens fighting.
            transform.DOComplete();
        
            transform.DOScaleX(TweenScale, TweenTime).SetEase(Ease.OutBack);
            AudioManager.instance.PlaySound(AudioClipType.Hover);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            transform.DOComplete();
        
            transform.DOScaleX(NormalScale, TweenTime);
        }
    }
}
