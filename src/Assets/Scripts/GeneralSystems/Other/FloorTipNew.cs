/*
 * Shows or hides the floorTipNew object in step with the floor tab's open state, as reported by
 * FloorTabOpenEventsInvoker.
 */
using UnityEngine;

namespace Other
{
    public class FloorTipNew : MonoBehaviour
    {
        [SerializeField] private GameObject floorTipNew;

        /// <summary>
        /// Subscribes in Awake and unsubscribes only in OnDestroy, so the tip keeps following the
        /// tab even while this component is disabled.
        /// </summary>
        private void Awake() => FloorTabOpenEventsInvoker.OnFloorTabStateChanged += SetTipState;

        private void SetTipState(bool isActive) => floorTipNew.SetActive(isActive);
        private void OnDestroy() => FloorTabOpenEventsInvoker.OnFloorTabStateChanged -= SetTipState;
    }
}
