/*
 * Holds an inspector-set material index and renderer material reference for a wall surface,
 * exposed read-only.
 */
using UnityEngine;

namespace RoomCreation.Walls.Coloring
{
    public class WallColorSurface : MonoBehaviour
    {
        [SerializeField]
        private int materialIndex;
        [SerializeField]
        private int rendererMaterialReference;

        public int GetSurfaceMaterialIndex => materialIndex;
        public int GetRendererMaterialReference => rendererMaterialReference;
    }
}
