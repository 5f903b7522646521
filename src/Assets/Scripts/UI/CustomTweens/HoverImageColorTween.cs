/*
 * Fades an Image between a base colour and a hover colour as the pointer enters and leaves. Both
 * pointer events go through SetHoverState, which kills any running fade before it starts a new
 * one, and disabling the object snaps the image back to the base colour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.CustomTweens
{
    public class HoverImageColorTween : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private float tweenDuration = 0.25f;

        [SerializeField]
        private Color baseColor;
        
        [SerializeField]
        private Color hoverColor;
        
        [SerializeField]
        private Image image;

        private Tween _hoverTween;
        private Selectable _selectable;

        private void Awake()
        {
            // Sets the starting colour so the first fade begins from baseColor, whatever colour
            // the Image had in the scene.
            image.color = baseColor;
            _selectable = GetComponent<Selectable>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            SetHoverState(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            SetHoverState(false);
        }

        private void SetHoverState(bool state)
        {
            // A missing Selectable does not block the effect; only one that is present and not
            // interactable does.
            if (_selectable != null && !_selectable.interactable)
            {
                return;
            }
            
            // Killing leaves the colour where it stopped, so a quick exit fades back from the
            // partial colour instead of jumping.
            _hoverTween?.Kill();

            var targetColor = state ? hoverColor : baseColor;
            _hoverTween = image.DOColor(targetColor, tweenDuration);
        }

        private void OnDisable()
        {
            _hoverTween?.Kill();
            // Resets at once so the image is not left mid-fade or in the hover colour when it is
            // enabled again.
            image.color = baseColor;
        }
    }
}
