/*
 * Asset holding a window's numeric ID and its icon sprite.
 */
using UnityEngine;

namespace RoomCustomization
{
    [CreateAssetMenu]
    public class WindowData : ScriptableObject
    {
        public int windowID;
        public Sprite windowIcon;

    }
}
