/*
 * Hides furniture standing next to the walls on two sides of the room and reveals furniture on the
 * opposite two. SetWallGroups copies in wall groups keyed by side direction. On each room rotation
 * the camera angle picks two sides, and boxes are cast at every wall in those groups. Furniture
 * found there is hidden, while furniture at the opposite sides is unhidden. Any change of the
 * camera's top-view state reveals furniture on all four sides and sets a flag that blocks hiding
 * while the camera is on top.
 */
using System.Collections.Generic;
using System.Linq;
using CameraSystems;
using Furniture;
using GeneralSystems;
using Unity.VisualScripting;
using UnityEngine;

namespace RoomCreation
{
    public class FurnitureHider : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private LayerMask furnitureLayerMask;
        
        private Dictionary<Vector2, List<GameObject>> _wallGroups = new Dictionary<Vector2, List<GameObject>>();
        private readonly List<GameObject> _activeHiders = new List<GameObject>();
        private readonly HashSet<Collider> _overlapFurniture = new HashSet<Collider>();

        private const float HIDER_Y_POS = 1.5f;

        private bool _isHidingBlocked;

        #endregion

        #region MonoMethods

        private void Awake()
        {
            RoomRotation.OnRoomRotated += HideFurniture;
            CameraControllerOrthographic.OnCameraTopStateChanged += UnHideFurnitureOnCameraOnTop;
            CameraControllerPerspective.OnCameraTopStateChanged += UnHideFurnitureOnCameraOnTop;
        }

        #endregion

        #region FurnitureHider

        /// <summary>
        /// Copy wall groups to turn off outside objects when hiding 
        /// </summary>
        /// <param name="wallsBuffer">Wall groups Dictionary</param>
        public void SetWallGroups(Dictionary<Vector2, List<GameObject>> wallsBuffer)
        {
            // Copies the dictionary but not its lists, which stay shared with wallsBuffer. An
            // empty copy turns hiding off entirely.
            _wallGroups = new Dictionary<Vector2, List<GameObject>>(wallsBuffer);
        }
    
        /// <summary>
        /// Turn off all objects that is behind the camera and two walls to either side of it
        /// </summary>
        /// <param name="cameraAngle">Current Y rotation of camera</param>
        private void HideFurniture(int cameraAngle)
        {
            if (_wallGroups.Count == 0 || _isHidingBlocked)
                return;
            
            Vector2 firstSide, secondSide;
            
            // Example: angle 0 hides the left and up groups and unhides right and down. Any value
            // other than 0, 90 and 180 falls to the default up/right pair.
            switch (cameraAngle)
            {
                case 0:
                    firstSide = Vector2.left;
                    secondSide = Vector2.up;
                    break;
                case 90:
                    firstSide = Vector2.down;
                    secondSide =  Vector2.left;
                    break;
                case 180:
                    firstSide = Vector2.down;
                    secondSide = Vector2.right;
                    break;
                default:
                    firstSide = Vector2.up;
                    secondSide = Vector2.right;
                    break;
            }

            ChangeObjectsState(firstSide, secondSide, true);
            // Negating both sides gives the opposite pair, so all four groups are touched and
            // furniture hidden at the previous angle comes back.
            ChangeObjectsState(firstSide * -1f, secondSide * -1f, false);
        }

        private void ChangeObjectsState(Vector2 side1, Vector2 side2, bool hide)
        {
            _activeHiders.Clear();
            
            //Grab walls to extract their positions to create hide boxes
            _activeHiders.AddRange(_wallGroups[side1]);
            // The indexer throws if a side is missing, so the groups need all four keys: left,
            // right, up and down.
            _activeHiders.AddRange(_wallGroups[side2]);

            _overlapFurniture.Clear();

            //Select all colliders that are furniture and in layer mask
            foreach (Vector3 pos in _activeHiders.Select(wall => new Vector3(wall.transform.position.x, HIDER_Y_POS, wall.transform.position.z)))
            {
                // Each wall gets a 1×1×1 box (half extents 0.5) centred at its x and z at height
                // 1.5. The set drops colliders hit by more than one box.
                _overlapFurniture.AddRange(Physics.OverlapBox(pos, Vector3.one * 0.5f, Quaternion.identity, furnitureLayerMask));
            }

            //Iterate over colliders and hide or unhide their furniture
            foreach (FurniturePiece furniturePiece in _overlapFurniture.Select(col => col.gameObject.GetComponent<FurniturePiece>()))
            {
                if (hide)
                {
                    // Hiding skips pieces already hidden, while unhiding is called on every piece
                    // found.
                    if(!furniturePiece.isHidden)
                        furniturePiece.HideObject();
                }
                else
                    furniturePiece.UnHideObject();
            }
        }

        private void UnHideFurnitureOnCameraOnTop(bool isOnTop)
        {
            // The flag is stored for either value, but this method only unhides. After leaving top
            // view, nothing is hidden again until the next rotation event.
            _isHidingBlocked = isOnTop;
            if (_wallGroups.Count == 0)
                return;
            // Together the two calls cover right, up, left and down, so every group is unhidden.
            ChangeObjectsState(Vector2.right, Vector2.up, false);
            ChangeObjectsState(Vector2.right * -1, Vector2.up * -1, false);
        }

        #endregion
        
        private void OnDestroy()
        {
            RoomRotation.OnRoomRotated -= HideFurniture;
            CameraControllerOrthographic.OnCameraTopStateChanged -= UnHideFurnitureOnCameraOnTop;
            CameraControllerPerspective.OnCameraTopStateChanged -= UnHideFurnitureOnCameraOnTop;
        }
    }
}
