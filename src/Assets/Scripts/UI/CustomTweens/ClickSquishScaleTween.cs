/*
 * Plays a two-step squish on click: the target shrinks to a fraction of its starting X scale, then
 * springs back with an overshooting ease. Awake picks the target and records the base scale once,
 * OnPointerClick lets the effect run only when an interactable Selectable is attached, and Squish
 * chains the shrink and the return tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.CustomTweens
{
    public class ClickSquishScaleTween : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private float squishScale = 0.85f;
        [SerializeField]
        private float squishDuration = 0.1f;

        [SerializeField]
        private float returnDuration = 0.15f;

        [SerializeField]
        private bool useOtherTransform;
        [SerializeField]
        private Transform otherTransform;
        
        private Transform _targetTransform;
        private float _baseScale = 1f;
        private Selectable _selectable;
        private Tween _scaleTween;

        private void Awake()
        {
            // When useOtherTransform is set, otherTransform must be assigned; otherwise this
            // object's own transform is animated.
            _targetTransform = useOtherTransform ? otherTransform :  transform;
            // Only the X component is kept, and the float overload of DOScale sets all three axes,
            // so a non-uniform starting scale becomes uniform. Example: base 2 and squishScale
            // 0.85 give 1.7 on every axis.
            _baseScale = _targetTransform.localScale.x;
            _selectable = GetComponent<Selectable>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are ignored when this object has no Selectable, so the component needs one
            // (for example a Button) to do anything.
            if (_selectable == null || !_selectable.interactable)
            {
                return;
            }

            Squish();
        }

        private void Squish()
        {
            // Completing a running shrink jumps it to its end and fires its OnComplete, which
            // starts the return tween before the new shrink begins.
            _scaleTween?.Complete();
            
            _scaleTween = _targetTransform.DOScale(_baseScale * squishScale, squishDuration)
                .OnComplete(() =>
                {
                    _targetTransform.DOScale(_baseScale, returnDuration).SetEase(Ease.OutBack);
                });
        }
    }
}
