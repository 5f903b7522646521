/*
 * Tests one layer's bit in a mask; layer 3, for example, checks bit value 8.
 */
using UnityEngine;

namespace Utils
{
    public static class LayerMaskExtensions
    {
        public static bool HasLayer(this LayerMask mask, int layer)
        {
            return (mask.value & 1 << layer) != 0;
        }
    }
}
