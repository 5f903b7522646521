/*
 * Shows a trash-can icon while an object is set for placing and hides it when the hovered object
 * is removed, listening to static PlacingObjects events. A click on it asks PlacingObjects to
 * remove the current hovering object.
 */
using DG.Tweening;
using Placing;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class ItemRemovalUI : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private GameObject trashcanIcon;
        [SerializeField] private Image hitBoxImage;

        private const float TWEEN_TIME = 0.25f;

        private void Awake()
        {
            // The events are static, so they are unsubscribed in OnDestroy to stop calls on a
            // destroyed component.
            PlacingObjects.OnNewObjectSet += ShowUI;
            PlacingObjects.OnHoveringObjectRemoved += HideUI;
        }

        private void Start()
        {
            // Starts hidden with raycasts off so the hit box does not catch clicks while nothing
            // can be removed.
            hitBoxImage.raycastTarget = false;
            trashcanIcon.gameObject.SetActive(false);
        }

        private void ShowUI()
        {
            hitBoxImage.raycastTarget = true;

            trashcanIcon.gameObject.SetActive(true);
            // Stops a running hide tween first, so its OnComplete cannot deactivate the icon just
            // after it is shown.
            trashcanIcon.transform.DOKill();
            trashcanIcon.transform.DOScale(Vector3.one, TWEEN_TIME);
        }

        private void HideUI()
        {
            hitBoxImage.raycastTarget = false;

            trashcanIcon.transform.DOKill();
            // The icon is deactivated only once it has shrunk to zero.
            trashcanIcon.transform.DOScale(Vector3.zero, TWEEN_TIME)
                .OnComplete(() => { trashcanIcon.gameObject.SetActive(false); });
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            PlacingObjects.instance.RemoveCurrentHoveringObjectFromUI();
        }

        private void OnDestroy()
        {
            PlacingObjects.OnNewObjectSet -= ShowUI;
            PlacingObjects.OnHoveringObjectRemoved -= HideUI;
        }
    }
}
