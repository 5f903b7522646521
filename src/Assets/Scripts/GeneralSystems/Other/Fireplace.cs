/*
 * Counts enabled fireplaces in a static counter shared by all instances and reports through a
 * static event. Every enable sends true, and false is sent only once the last one is disabled.
 */
using System;
using UnityEngine;

namespace Other
{
    public class Fireplace : MonoBehaviour
    {
        public static event Action<bool> OnFireplaceToggled;
        private static int _count;

        private void OnEnable()
        {
            _count++;
            OnFireplaceToggled?.Invoke(true);
        }

        private void OnDisable()
        {
            _count--;
            // Example: with two enabled, disabling one leaves 1 and sends nothing; disabling the
            // second reaches 0 and sends false.
            if (_count <= 0)
                OnFireplaceToggled?.Invoke(false);
        }
    }
}
