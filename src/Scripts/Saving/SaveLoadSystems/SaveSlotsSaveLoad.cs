/*
 * Persists save-slot metadata and thumbnails. Save stores each slot's date and name in slot order
 * and writes its texture as a PNG named by slot index in the saves folder. Load reads those PNGs
 * back into the slots even when no data was passed, then applies dates and names by index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Saving.SaveFiles;
using UI.MainMenu;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class SaveSlotsSaveLoad : MonoBehaviour, ISavable
    {
        public Type SaveDataType => typeof(SaveSlotsSave);

        public void Load(object data)
        {
            List<SaveSlot> saveSlots = RoomsSelectionManager.instance.GetSaveSlots;

            for (int i = 0; i < saveSlots.Count; i++)
            {
                // Slot i's image is read from saves/i.png; slots without a file keep their current
                // image.
                string filePath = Application.persistentDataPath + "/saves/" + i + ".png";
                
                if (File.Exists(filePath))
                {
                    byte[] bytes = File.ReadAllBytes(filePath);
                    // LoadImage replaces the 1x1 size with the PNG's dimensions.
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(bytes);
                    saveSlots[i].SetImage(texture);
                }
            }
            
            if (data == null)
                return;
            
            SaveSlotsSave save = (SaveSlotsSave)data;

            // The loop is driven by the saved count, so it assumes there are no more saved entries
            // than slots and as many names as dates.
            for (int i = 0; i < save.SaveDates.Count; i++)
            {
                saveSlots[i].SetDate(save.SaveDates[i]);
                saveSlots[i].SetSaveName(save.SaveNames[i]);
            }
        }

        public object Save()
        {
            SaveSlotsSave save = new SaveSlotsSave();
            int i = 0;

            foreach (SaveSlot saveSlot in RoomsSelectionManager.instance.GetSaveSlots)
            {
                save.SaveDates.Add(saveSlot.GetDate());
                save.SaveNames.Add(saveSlot.GetSaveName());

                byte[] bytes = saveSlot.GetTexture().EncodeToPNG();
                // File.WriteAllBytes needs the saves folder to exist already.
                File.WriteAllBytes(Application.persistentDataPath + "/saves/" + i + ".png", bytes);

                i++;
            }
            
            return save;
        }
    }
}
