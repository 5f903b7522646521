/*
 * Asset that stores a wall type together with a prefab.
 */
using UnityEngine;

namespace RoomCreation
{
    [CreateAssetMenu]
    public class WallData : ScriptableObject
    {   
        public WallType wallType;
        public GameObject normalPrefab;
    }
}
