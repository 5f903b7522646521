/*
 * Floor with one paintable slot that previews and applies a stored floor material in renderer slot
 * 1, saving the prior materials so a hover can be undone. Hover, remove-hover and paint share
 * CurrentFloorMaterials and BufferFloorMaterials. This needs a renderer with at least two material
 * slots.
 */
using System.Collections.Generic;
using GeneralSystems;
using UnityEngine;

namespace RoomCreation.Floor
{
    public class DefaultFloor : BaseFloor
    {
        protected override void Awake()
        {
            base.Awake();
            
            // Seeds one ID, so hover and paint accept only single-element ID lists.
            currentMaterials.Add("1");
        }
        
        public override void HoverFloor(List<string> materialIDs)
        {
            if (materialIDs.Count != currentMaterials.Count)
            {
                return;
            }
            
            // Saves the live materials before slot 1 is replaced, so RemoveFloorHover restores the
            // pre-hover look.
            BufferFloorMaterials = rend.materials;

            CurrentFloorMaterials[1] = Storage.GetFloorMaterial(materialIDs[0]);

            rend.materials = CurrentFloorMaterials;
        }

        public override void RemoveFloorHover()
        {
            rend.materials = BufferFloorMaterials;
        }
        
        public override void PaintFloor(List<string> materialIDs, List<Color> colors)
        {
            if (materialIDs.Count != currentMaterials.Count)
            {
                return;
            }
            
            // Clones the stored material so the color change touches only this floor.
            Material newMaterial = new Material(Storage.GetFloorMaterial(materialIDs[0]));
                
            newMaterial.color = colors[0];
                
            CurrentFloorMaterials[1] = newMaterial;
            
            rend.materials = CurrentFloorMaterials;
            // Refreshes the buffer after painting, so a later RemoveFloorHover keeps the painted
            // material instead of reverting it.
            BufferFloorMaterials = rend.materials;
            
            currentMaterials.Clear();
            currentMaterials.AddRange(materialIDs);
        }

        public override List<Color> GetFloorMaterialColors()
        {
            List<Color> colors = new List<Color>();
            
            // Reads slot 1, the only slot this class paints.
            colors.Add(rend.materials[1].color);

            return colors;
        }
    }

}
