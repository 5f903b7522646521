using System.Collections.Generic;
using Furniture;
using UnityEngine;

namespace RoomCreation
{
    /// <summary>
    /// Sets a specific mesh and street texture to the respective window,
    /// depending on its place on the room wall.
    /// </summary>
    public class WindowView : MonoBehaviour
    {
        private const int MAX_VIEW_INDEX = 9;

        [SerializeField]
        private List<Mesh> _meshes;
        [SerializeField]
        private MeshFilter viewMeshFilter;
        [SerializeField]
        private MeshRenderer viewMeshRenderer;

        public void SetWindowView(int index, Material material)
        {
            // Removes one period only, e.g. 11 becomes 2 and -3 becomes 6. _meshes needs at least
            // nine entries.
            if (index >= MAX_VIEW_INDEX)
            {
                index -= MAX_VIEW_INDEX;
            }

            if (index < 0)
            {
                index += MAX_VIEW_INDEX;
            }
            
            viewMeshFilter.mesh = _meshes[index];
            viewMeshRenderer.material = material;
        }
    }
}
