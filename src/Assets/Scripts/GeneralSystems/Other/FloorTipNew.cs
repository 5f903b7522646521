using UnityEngine;

namespace Other
{
    public class FloorTipNew : MonoBehaviour
    {
        [SerializeField] private GameObject floorTipNew;

        private void Awake() => FloorTabOpenEventsInvoker.OnFloorTabStateChanged += SetTipState;

        private void SetTipState(bool isActive) => floorTipNew.gameObject.SetActive(isActive);
        private void OnDestroy() => FloorTabOpenEventsInvoker.OnFloorTabStateChanged -= SetTipState;
    }
}
