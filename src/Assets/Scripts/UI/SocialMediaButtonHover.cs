/*
 * Grows this object while the pointer hovers over it and shrinks it back when the pointer leaves,
 * killing the running tween each time so a quick exit reverses from the current scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class SocialMediaButtonHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private const float BASE_SCALE = 1f;
        private const float HOVER_SCALE = 1.1f;
        
        private const float TWEEN_TIME = 0.25f;

        public void OnPointerEnter(PointerEventData eventData)
        {
            transform.DOKill();
            transform.DOScale(HOVER_SCALE, TWEEN_TIME);
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            transform.DOKill();
            // The scales are absolute, so any other starting scale becomes 1 on the first exit.
            transform.DOScale(BASE_SCALE, TWEEN_TIME);
        }
    }
}
