using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoomCreation.Walls
{
    public class BaseWall : MonoBehaviour
    {
        /// <summary>
        /// Static, so it fires for a paint on any wall. Derived classes cannot raise a base event
        /// directly, so they go through InvokeWallsPaintEvent.
        /// </summary>
        public static event Action OnWallPainted;

        public WallType wallType;
        
        public List<string> currentMaterials = new List<string>();
        public Renderer rend;
        protected Material[] CurrentWallMaterials = Array.Empty<Material>();
        protected Material[] BufferWallMaterials = Array.Empty<Material>();

        public event Action<bool> OnWallActiveStateChanged;

        private bool _isActive;

        public bool IsActive
        {
            get => _isActive;
            // The event is raised on every assignment, even when the value does not change.
            set
            {
                _isActive = value;
                OnWallActiveStateChanged?.Invoke(_isActive);
            }
        }

        protected virtual void Awake()
        {
            rend = GetComponent<Renderer>();
            CurrentWallMaterials = rend.sharedMaterials;
            // After Awake both fields refer to the same array, so a slot written through one is
            // seen through the other. This holds until a subclass reassigns the buffer.
            BufferWallMaterials = CurrentWallMaterials;
        }

        /// <summary>
        /// Changes visibility of the wall items, depending on its current state.
        /// </summary>
        /// <param name="isActive">New state of the wall activity.</param>
        public virtual void SetWallActiveState(bool isActive)
        {
            IsActive = isActive;
        }

        /// <summary>
        /// Temporarily applies a new material to the current wall.
        /// </summary>
        /// <param name="materialIDs">IDs of the previewed materials.</param>
        public virtual void HoverWall(List<string> materialIDs)
        {
            
        }

        /// <summary>
        /// Stops previous material temporary preview.
        /// </summary>
        public virtual void RemoveWallHover()
        {
            
        }

        /// <summary>
        /// Applies a new material to the wall.
        /// </summary>
        /// <param name="materialIDs">ID of the new texture and color.</param>
        /// <param name="colors">Color of the new texture.</param>
        public virtual void PaintWall(List<string> materialIDs, List<Color> colors, bool invokeEvent)
        {

        }

        /// <summary>
        /// Gets current wall material.
        /// </summary>
        public virtual List<Color> GetWallMaterialColors()
        {
            // The base wall reports no colours. Subclasses return one entry per paintable material
            // slot.
            return new List<Color>();
        }
        
        /// <summary>
        /// Gets current wall material ids.
        /// </summary>
        public virtual List<string> GetWallMaterialIds()
        {
            // Returns the live list rather than a copy, so a caller that edits it changes this
            // wall's recorded IDs.
            return currentMaterials;
        }

        protected void InvokeWallsPaintEvent()
        {
            OnWallPainted?.Invoke();
        }
    }
}
