/*
 * Base floor component that caches its Renderer and material arrays in Awake and exposes virtual
 * hover, paint and query hooks; the base hover and paint hooks do nothing and the base color query
 * returns an empty list. After Awake, both material fields refer to the same array.
 */
using UnityEngine;

namespace RoomCreation.Floor
{
    using System.Collections.Generic;

    public class BaseFloor : MonoBehaviour
    {
        public Renderer rend;
        
        /// <summary>
        /// Material IDs currently applied to this floor; subclasses compare incoming ID lists
        /// against its Count before acting.
        /// </summary>
        public List<string> currentMaterials = new List<string>();
        
        protected Material[] CurrentFloorMaterials = new Material[0];
        /// <summary>
        /// Copy of the renderer's materials taken before a hover preview, so RemoveFloorHover can
        /// put them back.
        /// </summary>
        protected Material[] BufferFloorMaterials = new Material[0];
        
        protected virtual void Awake()
        {
            rend = GetComponent<Renderer>();
            
            CurrentFloorMaterials = rend.sharedMaterials;
            BufferFloorMaterials = CurrentFloorMaterials;
        }
        
        public virtual void HoverFloor(List<string> materialIDs){}

        public virtual void RemoveFloorHover()
        {
        }

        public virtual void PaintFloor(List<string> materialIDs, List<Color> colors){}

        public virtual List<Color> GetFloorMaterialColors()
        {
            return new List<Color>();
        }

        public virtual List<string> GetFloorMaterialIds()
        {
            return currentMaterials;
        }
    }

}
