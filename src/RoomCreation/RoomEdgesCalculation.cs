/*
 * Computes the XZ bounding box of a room's wall positions and moves two parent objects so the
 * room's center becomes the default pivot. The furniture parent is offset back by the same amount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RoomCreation
{
    public class RoomEdgesCalculation : MonoBehaviour
    {
        [SerializeField] private GameObject defaultParent;
        [SerializeField] private GameObject furnitureParent;

        private void Awake()
        {
            // Subscribes to a static event, so OnDestroy must remove the handler or the event
            // keeps calling a destroyed component.
            Saving.SaveManager.OnLoadingStarted += ResetPreviousPosition;
        }

        private void ResetPreviousPosition()
        {
            _previousPosition = Vector3.zero;
        }
        
        /// <summary>
        /// Example: min (0,0) and max (4,6) put defaultParent at (2,0,3) and furnitureParent at
        /// (-2,0,-3); Y is always zero for both.
        /// </summary>
        public void SetDefaultPivot(Vector2 minPoint, Vector2 maxPoint)
        {
            float centerX = (minPoint.x + maxPoint.x) / 2;
            float centerZ = (minPoint.y + maxPoint.y) / 2;
            
            Vector3 pivotPosition = new Vector3(centerX, 0, centerZ);
            defaultParent.transform.localPosition = pivotPosition;
            furnitureParent.transform.localPosition = new Vector3(-defaultParent.transform.localPosition.x, 0, -defaultParent.transform.localPosition.z);
        }
        
        /// <summary>
        /// Returns (minX, minZ) and (maxX, maxZ) of the lines' world positions, with the Vector2 y
        /// holding world Z. An empty list keeps the float.MaxValue and float.MinValue starting
        /// values, so min ends up greater than max.
        /// </summary>
        public (Vector2, Vector2) FindEdges(List<BluePrint.Line> lines)
        {
            _wallCoordsBuffer.Clear();
            
            foreach (BluePrint.Line line in lines)
            {
                _wallCoordsBuffer.Add(line.GetWorldPosition);
            }

            float minX = float.MaxValue;
            float minZ = float.MaxValue;
            float maxX = float.MinValue;
            float maxZ = float.MinValue;

            foreach (Vector3 pos in _wallCoordsBuffer)
            {
                if (pos.x > maxX)
                    maxX = pos.x;
                if (pos.x < minX)
                    minX = pos.x;
                if (pos.z > maxZ)
                    maxZ = pos.z;
                if (pos.z < minZ)
                    minZ = pos.z;
            }
            
            return (new Vector2(minX, minZ), new Vector2(maxX, maxZ));
        }
        
        private void OnDestroy()
        {
            Saving.SaveManager.OnLoadingStarted -= ResetPreviousPosition;
        }

        private readonly List<Vector3> _wallCoordsBuffer = new ();
        
        private Vector3 _previousPosition = Vector3.zero;
    }
}
