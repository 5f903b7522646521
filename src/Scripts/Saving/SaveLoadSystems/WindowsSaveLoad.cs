/*
 * Stores WindowViewCustomization's current view ID and, on load, passes the saved ID back to
 * SetView; null data leaves the view unchanged.
 */
using System;
using Saving.SaveFiles;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class WindowsSaveLoad : MonoBehaviour, ISavable
    {
        public Type SaveDataType => typeof(WindowsSave);

        public void Load(object data)
        {
            if (data == null)
                return;
            
            WindowsSave save = (WindowsSave)data;
            RoomCustomization.WindowViewCustomization.SetView(save.windowViewsID);
        }

        public object Save()
        {
            return new WindowsSave
            {
                windowViewsID = RoomCustomization.WindowViewCustomization.CurrentViewID,
            };
        }
    }
}
