/*
 * Cross-fades between an idle image and a hover image on pointer enter and exit by animating the
 * alpha of two CanvasGroups in opposite directions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Tweening
{
    public class HoverSpriteSwap : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private const float TWEEN_TIME = 0.25f;
        
        [SerializeField] 
        private CanvasGroup idleImage;
        [SerializeField]
        private CanvasGroup hoverImage;

        private void Awake()
        {
            // Starts in the idle state whatever alphas were set in the scene.
            hoverImage.alpha = 0f;
            idleImage.alpha = 1f;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnHover(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnHover(false);
        }

        private void OnHover(bool isHovered)
        {
            // Killing both fades first lets a fast exit reverse from the current alphas instead of
            // waiting for the previous fade to finish.
            idleImage.DOKill();
            hoverImage.DOKill();
            
            idleImage.DOFade(isHovered ? 0 : 1, TWEEN_TIME);
            hoverImage.DOFade(isHovered ? 1 : 0, TWEEN_TIME);
        }
    }
}
