/*
 * Broadcasts true through a static event whenever this object is enabled and false when it is
 * disabled, so listeners can follow the floor tab's open state.
 */
using System;
using TMPro;
using UnityEngine;

namespace Other
{
    public class FloorTabOpenEventsInvoker : MonoBehaviour
    {
        public static event Action<bool> OnFloorTabStateChanged;

        private void OnEnable() => OnFloorTabStateChanged?.Invoke(true);
        private void OnDisable() => OnFloorTabStateChanged?.Invoke(false);
    }
}
