/*
 * Undoable recoloring of floors: callers fill OldColors and NewColors per floor, then Execute
 * applies the new lists and Undo the old ones through one shared routine.
 */
using System.Collections.Generic;
using GeneralSystems.Switchable;
using RoomCreation;
using RoomCreation.Floor;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class FloorColorChangeCommand : ICommand
    {
        public bool SelectAll;
        public readonly Dictionary<BaseFloor, List<Color>> OldColors = new ();
        public readonly Dictionary<BaseFloor, List<Color>> NewColors = new ();

        public void Execute()
        {
            ChangeColors(NewColors);
        }

        public void Undo()
        {
            ChangeColors(OldColors);
        }

        private void ChangeColors(Dictionary<BaseFloor, List<Color>> collection)
        {
            foreach (KeyValuePair<BaseFloor, List<Color>> kvp in collection)
            {
                // Null floor entries are skipped instead of failing the whole pass.
                if (kvp.Key == null) continue;

                Material[] mats = kvp.Key.rend.materials;

                // Material slot 0 is left untouched and the color list runs one index behind: with
                // three materials, slots 1 and 2 take list entries 0 and 1, so each list needs at
                // least one fewer entry than the renderer has materials.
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
