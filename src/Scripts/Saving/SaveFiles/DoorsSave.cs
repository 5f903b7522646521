/*
 * Serializable record of a single door choice, stored as an integer ID.
 */
using System;
using RoomCustomization;
using UnityEngine;

namespace Saving.SaveFiles
{
    [Serializable]
    public class DoorsSave
    {
        public int doorsID;
    }
}
