/*
 * One wall segment on the blueprint. It pops in when enabled, and in erase mode it removes itself
 * when clicked, or when the cursor enters while a mouse button is held, telling LineDrawer to drop
 * it by its anchored position.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BluePrint
{
    public class Line : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
    {
        [SerializeField] private RectTransform rectTransform;

        /// <summary>
        /// Blueprint units per world unit; for example, anchored (336, -168) gives a world position
        /// of (2, 0, -1).
        /// </summary>
        public const float LINE_LENGTH = 168; //Recommended 168
        private const float TWEEN_TIME = 0.25f; //Recommended 0.25f
        private const float NORMAL_SCALE = 1f;
        private const float EXTRA_SCALE = 1.1f;
        private const float EXTRA_TWEEN_TIME = 0.1f;
        private const float DELETE_SCALE = 0f;

        public Vector2 startPoint;
        public Vector2 endPoint;
        public RoomCreation.WallType wallType;
        public Vector3 worldRotation;

        public Vector3 GetWorldPosition => new Vector3(rectTransform.anchoredPosition.x / LINE_LENGTH, 0, rectTransform.anchoredPosition.y / LINE_LENGTH);
        /// <summary>
        /// These give the endpoint bounds whichever way the line was drawn.
        /// </summary>
        public float GetBiggerX => startPoint.x > endPoint.x ? startPoint.x : endPoint.x;
        public float GetSmallerX => startPoint.x > endPoint.x ? endPoint.x : startPoint.x;
        public float GetBiggerY => startPoint.y > endPoint.y ? startPoint.y : endPoint.y;
        public float GetSmallerY => startPoint.y > endPoint.y ? endPoint.y : startPoint.y;

        private void OnEnable()
        {
            // Finishes any running tween before restarting from zero scale.
            transform.DOComplete();
            transform.localScale = Vector3.zero;
            
            // Overshoots to 1.1 over 0.25 seconds, then settles to 1 over 0.1 seconds.
            transform.DOScale(EXTRA_SCALE, TWEEN_TIME).OnComplete(() =>
            {
                transform.DOScale(NORMAL_SCALE, EXTRA_TWEEN_TIME);
            });
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            if (DrawingStateManager.CurrentState == DrawingState.Erasing)
            {
                TryRemoveWall();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Requiring a held button lets the user erase by dragging across lines.
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                if (DrawingStateManager.CurrentState == DrawingState.Erasing)
                {
                    TryRemoveWall();
                }
            }
        }

        private void TryRemoveWall()
        {
            transform.DOKill();
            transform.DOScale(DELETE_SCALE, TWEEN_TIME).OnComplete(() => Destroy(gameObject));
            // LineDrawer is told at once, while the object itself is destroyed only after the
            // shrink ends.
            LineDrawer.instance.RemoveLine(rectTransform.anchoredPosition);
        }

        private void OnDisable()
        {
            // Restores full scale so the object isn't left mid-tween when disabled.
            transform.DOKill();
            transform.localScale = Vector3.one;
        }
    }
}
