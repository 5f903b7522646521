/*
 * Lets the user click a floor tile to recolor it, or hold Left Shift to recolor every floor tile,
 * and wraps each edit in a FloorColorChangeCommand. A click whose ray hits blockLayer is ignored.
 * A floor hit stores the tile's renderer, snapshots the old colors into a new command, and opens
 * ColorSelectionManager on the tile's second material with the manager's own command turned off.
 * When the manager's delayed OnColorCommandInvoked fires, the new colors are snapshotted and the
 * command is executed. While select-all is on, Update copies the selected tile's color to every
 * tile each frame. Game load, room regeneration, game-state changes and tool switches reset the
 * command or close the picker.
 */
using System;
using System.Collections.Generic;
using GeneralSystems;
using GeneralSystems.Commands;
using Placing;
using RoomCreation;
using RoomCreation.Floor;
using RoomCustomization;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ColorSelection
{
    public class FloorColorSelection : MonoBehaviour
    {
        public static event Action OnFloorSelected; 
        
        [SerializeField] private LayerMask floor;
        [SerializeField] private LayerMask blockLayer;

        /// <summary>
        /// Rebuilt on OnRoomGenerated from RoomCreationManager.instance.FloorTiles; each entry is
        /// that tile's BaseFloor component.
        /// </summary>
        private readonly List<BaseFloor> _allFloorTiles = new List<BaseFloor>();
        
        private Renderer _selectedFloor;

        /// <summary>
        /// Set from Left Shift at click time, and cleared on a game-state change, a new tool or
        /// item, or a click that misses the floor.
        /// </summary>
        public bool selectAllFloorTiles;
        
        /// <summary>
        /// Null when no floor edit is open; the reset handlers close the picker only when it is
        /// set.
        /// </summary>
        private FloorColorChangeCommand _colorChangeCommand;

        private void Awake()
        {
            Saving.SaveManager.OnGameLoaded += ResetCommand;
            RoomCreationManager.OnRoomGenerated += FillFloorsList;
            ColorSelectionManager.OnColorCommandInvoked += ExecuteCommand;
            GameManager.OnGameStateChanged += ResetOnGameStateChanged;

            WallsPainting.OnWallCustomizationPressed += ResetOnNewItemSelected;
            FloorPainting.OnFloorCustomizationPressed += ResetOnNewItemSelected;
            PlacingObjects.OnNewObjectSet += ResetOnNewItemSelected;
        }

        private void ResetCommand()
        {
            _colorChangeCommand = null;
        }
        
        private void FillFloorsList(Vector2 min, Vector2 max, bool sameSize)
        {
            _allFloorTiles.Clear();

            foreach (var tile in RoomCreationManager.instance.FloorTiles)
            {
                _allFloorTiles.Add(tile.GetComponent<BaseFloor>());
            }

            // When the room is regenerated at the same size, the open command is kept; otherwise
            // it is discarded.
            if (!sameSize)
            {
                ResetCommand();
            }
        }

        private void Update()
        {
            // Floor clicks are ignored in the Hide state and while the wall or floor painting
            // tools are active.
            if (GameManager.CurrentState == GameState.Hide) return;

            if (WallsPainting.PaintingWallsActive || FloorPainting.PaintingFloorsActive) return;
            
            if (Input.GetMouseButtonDown(0))
            {
                // Clicks over UI elements are not treated as floor clicks.
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    TrySelectObject();
                }
            }
            
            // Runs every frame, whether or not there was a click.
            SyncAllFloorTiles();
        }
        
        private void ResetOnGameStateChanged(GameState state)
        {
            // Entering Placing leaves the selection alone; any other state closes the picker if a
            // floor edit is open.
            if (state == GameState.Placing) return;

            if (_colorChangeCommand != null)
            {
                ColorSelectionManager.instance.TurnOffColorPicker();
            }
            
            ResetCommand();
            selectAllFloorTiles = false;
        }
        
        private void ResetOnNewItemSelected()
        {
            if (_colorChangeCommand != null)
            {
                ColorSelectionManager.instance.TurnOffColorPicker();
            }

            selectAllFloorTiles = false;
        }

        private void SyncAllFloorTiles()
        {
            if (!selectAllFloorTiles) return;
            
            foreach (var tile in _allFloorTiles)
            {
                var materials = tile.rend.materials;
                // Starts at index 1, so material 0 of each tile is never recolored; every later
                // slot takes the color of the selected tile's material 1.
                for (int i = 1; i < materials.Length; i++)
                {
                    materials[i].color = _selectedFloor.materials[1].color;
                }
                // The edited array is assigned back to the renderer.
                tile.rend.materials = materials;
            }
        }

        private void TrySelectObject()
        {
            if (PlacingObjects.isHoveringObject) return;
            if (EventSystem.current.IsPointerOverGameObject()) return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            // A hit on blockLayer ends the click with no change, and the picker stays as it was.
            if (Physics.Raycast(ray, out RaycastHit hitObj, int.MaxValue, blockLayer))
            {
                return;
            }
            
            if (Physics.Raycast(ray, out RaycastHit hit, int.MaxValue, floor))
            {
                // Left Shift must be held at the moment of the click to select all tiles.
                selectAllFloorTiles = Input.GetKey(KeyCode.LeftShift);
                
                OnFloorSelected?.Invoke();
                
                // Must be set before CreateCommand, because GetFloorTilesColors reads it in
                // single-tile mode.
                _selectedFloor = hit.transform.gameObject.GetComponent<Renderer>();
                
                // Old colors are captured before the picker opens and begins applying changes.
                CreateCommand();

                // Passes false so the manager does not build its own command; the floor command
                // stands in for it.
                ColorSelectionManager.instance.EnableColorSelection(_selectedFloor.materials[1], false);
            }
            else
            {
                // A click that misses the floor closes the picker whatever it was editing.
                ColorSelectionManager.instance.TurnOffColorPicker();
                selectAllFloorTiles = false;
            }
        }

        /// <summary>
        /// Handles every delayed edit from the manager and returns when no floor edit is open. The
        /// command is kept after it runs, so each later delayed edit refills NewColors on the same
        /// object and executes it again, using the OldColors captured at the click.
        /// </summary>
        private void ExecuteCommand()
        {
            if (_colorChangeCommand == null)
            {
                return;
            }
            
            _colorChangeCommand.NewColors.Clear();
            _colorChangeCommand.NewColors.AddRange(GetFloorTilesColors());
            
            CommandInvoker.ExecuteCommand(_colorChangeCommand, true);
        }

        private void CreateCommand()
        {
            _colorChangeCommand = new FloorColorChangeCommand();
            
            _colorChangeCommand.SelectAll = selectAllFloorTiles;
            
            _colorChangeCommand.OldColors.Clear();
            _colorChangeCommand.OldColors.AddRange(GetFloorTilesColors());
        }

        /// <summary>
        /// Needs _colorChangeCommand to be set, because it reads SelectAll from it. Results are
        /// keyed by BaseFloor, so the tiles in the list must be distinct, since Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        private Dictionary<BaseFloor, List<Color>> GetFloorTilesColors()
        {
            Dictionary<BaseFloor, List<Color>> tilesColors = new Dictionary<BaseFloor, List<Color>>();

            if (_colorChangeCommand.SelectAll)
            {
                foreach (var tile in _allFloorTiles)
                {
                    tilesColors.Add(tile, tile.GetComponent<BaseFloor>().GetFloorMaterialColors());
                }
            }
            else
            {
                var floorTile = _selectedFloor.GetComponent<BaseFloor>();
                tilesColors.Add(floorTile, floorTile.GetFloorMaterialColors());
            }

            return tilesColors;
        }
    }
}
