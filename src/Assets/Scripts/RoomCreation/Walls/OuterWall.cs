/*
 * Drives an outer wall with one paintable material in renderer slot 1 and one ID in
 * currentMaterials. HoverWall swaps in the material from Storage and saves the previous array for
 * RemoveWallHover. PaintWall applies a tinted copy, refreshes the buffer, then records the new ID.
 */
using System.Collections.Generic;
using GeneralSystems;
using UnityEngine;

namespace RoomCreation.Walls
{
    /// <summary>
    /// Class that handles logic for outer walls
    /// </summary>
    public class OuterWall : BaseWall
    {
        protected override void Awake()
        {
            base.Awake();
            currentMaterials.Add("1");
        }

        public override void HoverWall(List<string> materialIDs)
        {
            if (materialIDs.Count != currentMaterials.Count) return;

            BufferWallMaterials = rend.materials;

            // The hover preview uses the material from Storage directly, with no copy and no tint.
            CurrentWallMaterials[1] = Storage.GetWallMaterial(materialIDs[0]);

            rend.materials = CurrentWallMaterials;
        }

        public override void RemoveWallHover()
        {
            rend.materials = BufferWallMaterials;
        }

        public override void PaintWall(List<string> materialIDs, List<Color> colors, bool invokeEvent)
        {
            // Only a single-ID list is accepted; otherwise nothing changes.
            if (materialIDs.Count != currentMaterials.Count) return;

            Material newMainMaterial = new Material(Storage.GetWallMaterial(materialIDs[0]));
            newMainMaterial.color = colors[0];

            CurrentWallMaterials[1] = newMainMaterial;
            
            rend.materials = CurrentWallMaterials;
            BufferWallMaterials = rend.materials;
            
            currentMaterials.Clear();
            currentMaterials.AddRange(materialIDs);

            if (invokeEvent)
                InvokeWallsPaintEvent();
        }

        public override List<Color> GetWallMaterialColors()
        {
            List<Color> colors = new List<Color>();

            colors.Add(rend.materials[1].color);

            return colors;
        }
    }
}
