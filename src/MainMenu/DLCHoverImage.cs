/*
 * Slides an image up and down with DOTween. On enable it bounces to a resting world Y of -75, on
 * hover it rises to -55, and on pointer exit it returns to -75. Each hover tween first completes
 * the previous one, so two moves never run at once.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;


namespace UI
{
    public class DLCHoverImage : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
    {
        private RectTransform _rectTransform;
        private const float TWEEN_DURATION = 0.25f;
        private const float CLOSED_HEIGHT = -75f;
        private void OnEnable()
        {
            _rectTransform = GetComponent<RectTransform>();
            _rectTransform.DOMoveY(CLOSED_HEIGHT, 1f).SetEase(Ease.OutBounce);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _rectTransform.DOComplete();
            _rectTransform.DOMoveY(-55f, TWEEN_DURATION);
        }
    
        public void OnPointerExit(PointerEventData eventData)
        {
            _rectTransform.DOComplete();
            _rectTransform.DOMoveY(CLOSED_HEIGHT, TWEEN_DURATION);
        }
    }
}
