/*
 * Static relay for custom floor events: callers report a saved floor's JSON path or a deleted
 * floor object, and each event is raised only when it has subscribers.
 */
using System;
using UnityEngine;

namespace CustomImagesUpload
{
    public static class CustomFloorEventInvoker
    {
        public static event Action<string> OnFloorSaved;
        public static event Action<GameObject> OnFloorDeleted;
        
        public static void FloorSaved(string jsonPath)
        {
            OnFloorSaved?.Invoke(jsonPath);
        }
        
        public static void FloorDeleted(GameObject floor)
        {
            OnFloorDeleted?.Invoke(floor); 
        }
    }
}
