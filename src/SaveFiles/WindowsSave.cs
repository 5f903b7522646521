/*
 * Serializable save of the chosen window ID and window view ID, both 0 by default.
 */
using RoomCreation;
using UnityEngine;

namespace Saving.SaveFiles
{
    [System.Serializable]
    public class WindowsSave
    {
        public int windowsID = 0;
        public int windowViewsID = 0;
    }
}
