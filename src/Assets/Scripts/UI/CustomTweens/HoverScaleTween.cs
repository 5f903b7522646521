/*
 * Scales a transform up while the pointer hovers over it and back to its starting scale when the
 * pointer leaves. Awake captures the target and its full base scale. Hover multiplies the selected
 * axes by hoverScale and UnHover returns to the base, and each kills the previous tween first so
 * only one scale tween runs at a time. Each direction has its own duration and uses either a
 * preset Ease or a custom AnimationCurve, and OnDisable snaps back to the base scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.CustomTweens
{
    public class HoverScaleTween : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private float hoverScale = 1.1f;

        [SerializeField]
        private float hoverTweenDuration = 0.25f;

        [SerializeField]
        private float unHoverTweenDuration = 0.15f;

        [SerializeField]
        private Ease hoverEase = Ease.OutBack;

        [SerializeField]
        private Ease unHoverEase = Ease.InSine;
        
        [SerializeField]
        private bool useHoverCurve;
        [SerializeField]
        private bool useUnHoverCurve;
        [SerializeField]
        private AnimationCurve hoverCurve;
        [SerializeField]
        private AnimationCurve unHoverCurve;

        /// <summary>
        /// Works as a per-axis switch: any non-zero component turns scaling on for that axis, and
        /// its magnitude is not used.
        /// </summary>
        [SerializeField]
        private Vector3 scaleAxis = Vector3.one;

        [SerializeField] 
        private bool useOtherTransform;

        [SerializeField]
        private Transform otherTransform;

        private Transform _targetTransform;
        private Vector3 _baseScale;
        private Tween _hoverTween;

        private void Awake()
        {
            _targetTransform = useOtherTransform ? otherTransform :  transform;
            
            // Captured once, so later scale changes made outside this component are overwritten on
            // unhover.
            _baseScale = _targetTransform.localScale;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Hover();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            UnHover();
        }

        private void Hover()
        {
            _hoverTween?.Kill();

            var scaleTarget = _baseScale;
            
            // Example: base (1, 2, 1), scaleAxis (1, 0, 1) and hoverScale 1.1 give a target of
            // (1.1, 2, 1.1).
            scaleTarget.x = scaleAxis.x == 0f ? _baseScale.x : _baseScale.x * hoverScale;
            scaleTarget.y = scaleAxis.y == 0f ? _baseScale.y : _baseScale.y * hoverScale;
            scaleTarget.z = scaleAxis.z == 0f ? _baseScale.z : _baseScale.z * hoverScale;

            // When useHoverCurve is true, hoverCurve must be assigned and hoverEase is ignored.
            if (useHoverCurve)
            {
                _hoverTween = _targetTransform.DOScale(scaleTarget, hoverTweenDuration).SetEase(hoverCurve);
            }
            else
            {
                _hoverTween = _targetTransform.DOScale(scaleTarget, hoverTweenDuration).SetEase(hoverEase);
            }
        }

        private void UnHover()
        {
            // Killing the hover tween first means the shrink starts from whatever scale the grow
            // had reached.
            _hoverTween?.Kill();
            
            if (useUnHoverCurve)
            {
               _hoverTween = _targetTransform.DOScale(_baseScale, unHoverTweenDuration).SetEase(unHoverCurve);
            }
            else
            {
               _hoverTween = _targetTransform.DOScale(_baseScale, unHoverTweenDuration).SetEase(unHoverEase);
            }
        }

        private void OnDisable()
        {
            _hoverTween?.Kill();
            // Restores the scale at once so an object disabled mid-hover is not still enlarged
            // when it is enabled again.
            _targetTransform.localScale = _baseScale;
        }
    }
}
