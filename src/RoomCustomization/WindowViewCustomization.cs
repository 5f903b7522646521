/*
 * Keeps the selected window view ID in a static field. SetView stores the new ID before raising
 * the change event, so listeners can read it.
 */
using System;
using BluePrint;
using GeneralSystems;
using GeneralSystems.Commands;
using Placing;
using RoomCreation;
using Saving;
using UnityEngine;

namespace RoomCustomization
{
    public class WindowViewCustomization : MonoBehaviour
    {
        public static int CurrentViewID;

        public static event Action OnWindowViewChanged;
        public static void SetView(int viewID)
        {
            CurrentViewID = viewID;

            OnWindowViewChanged?.Invoke();
        }
    }
}
