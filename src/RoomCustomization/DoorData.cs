/*
 * Asset holding a door's numeric ID and its icon sprite.
 */
using UnityEngine;

namespace RoomCustomization
{
    
    
    [CreateAssetMenu]
    public class DoorData : ScriptableObject
    {
        public int doorID;
        public Sprite doorIcon;
    }
}
