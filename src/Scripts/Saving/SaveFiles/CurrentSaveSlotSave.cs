/*
 * Holds the index of the save slot in use, as one integer field.
 */
using UnityEngine.SceneManagement;

namespace Saving.SaveFiles
{
    public class CurrentSaveSlotSave
    {
        public int CurrenSaveSlot;
    }
}
