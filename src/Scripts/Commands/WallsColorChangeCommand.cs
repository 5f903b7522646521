/*
 * Undoable recoloring of walls: callers fill OldColors and NewColors for each wall, and Execute
 * and Undo apply one set or the other through the same routine.
 */
using System.Collections.Generic;
using RoomCreation;
using RoomCreation.Walls;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class WallsColorChangeCommand : ICommand
    {
        public bool SelectAll;
        public readonly Dictionary<BaseWall, List<Color>> OldColors = new ();
        public readonly Dictionary<BaseWall, List<Color>> NewColors = new ();

        public void Execute()
        {
            ChangeColors(NewColors);
        }

        public void Undo()
        {
            ChangeColors(OldColors);
        }

        private void ChangeColors(Dictionary<BaseWall, List<Color>> collection)
        {
            foreach (KeyValuePair<BaseWall, List<Color>> kvp in collection)
            {
                // Null wall entries are skipped rather than aborting the loop.
                if (kvp.Key == null) continue;

                Material[] mats = kvp.Key.rend.materials;

                // Slot 0 keeps its color and the list is read one index behind: four materials use
                // list entries 0 to 2 for slots 1 to 3.
                for (int i = 1; i < mats.Length; i++)
                {
                    mats[i].color = kvp.Value[i - 1];
                }

                kvp.Key.rend.materials = mats;
            }
        }

        public void DestroyCommand()
        {
        }
    }
}
