/*
 * Lets the player click a wall or column and recolor one of its material slots through the shared
 * color picker, recording each edit as a command. Awake subscribes to room, save, game-state and
 * painting events, and FillWallsList caches the BaseWall of each wall and column whenever a room
 * is generated. A left click raycasts for a wall, snapshots its current colors into a new command
 * with CreateCommand and hands the hit material to ColorSelectionManager. When that manager raises
 * OnColorCommandInvoked, ExecuteCommand captures the new colors and runs the command. If LeftShift
 * was held on the click, Update copies the selected color onto every cached wall each frame.
 */
using System;
using System.Collections.Generic;
using GeneralSystems;
using GeneralSystems.Commands;
using Placing;
using RoomCreation;
using RoomCreation.Walls;
using Saving;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using RoomCreation.Walls.Coloring;
using RoomCustomization;

namespace ColorSelection
{
    public class WallsColorSelection : MonoBehaviour
    {
        /// <summary>
        /// Ray mask for selectable walls; a hit on the furniture mask anywhere along the same ray
        /// cancels the click.
        /// </summary>
        [SerializeField] private LayerMask walls;
        [SerializeField] private LayerMask furniture;

        /// <summary>
        /// Renderer of the last clicked wall; its material at _currentIndex is the color source
        /// that SyncAllWalls copies.
        /// </summary>
        private Renderer _selectedWall;
        private readonly List<BaseWall> _allWalls = new List<BaseWall>();
        
        /// <summary>
        /// While true, SyncAllWalls runs every frame; the reset handlers and a click that misses
        /// every wall clear it.
        /// </summary>
        public bool _selectAllWalls;

        /// <summary>
        /// Command under construction; while null, ExecuteCommand does nothing.
        /// </summary>
        private WallsColorChangeCommand _colorChangeCommand;

        [SerializeField] private LayerMask wallSurfaceLayer;
        /// <summary>
        /// Material slot on _selectedWall that the picker is editing: 1 for walls without a
        /// WallColorSurface, otherwise the slot reported by the clicked surface.
        /// </summary>
        private int _currentIndex;

        #region Subscriptions
        public static event Action OnWallSelected;
        public static event Action OnWallCommandExecuted;
        
        private void Awake()
        {
            SaveManager.OnGameLoaded += ResetCommand;
            
            RoomCreationManager.OnRoomGenerated += FillWallsList;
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

        /// <summary>
        /// The bounds are unused here; a regenerated room of a different size also drops the
        /// pending command, so a later color confirmation applies nothing.
        /// </summary>
        private void FillWallsList(Vector2 min, Vector2 max, bool sameSize)
        {
            _allWalls.Clear();
            foreach (GameObject wall in RoomCreationManager.instance.Walls)
            {
                _allWalls.Add(wall.GetComponent<BaseWall>());
            }
            
            foreach (GameObject column in RoomCreationManager.instance.Columns)
            {
                _allWalls.Add(column.GetComponent<BaseWall>());
            }

            if (!sameSize)
            {
                ResetCommand();
            }
        }
        #endregion

        void Update()
        {
            // Runs nothing in the start menu or while a wall or floor painting mode is active,
            // which also pauses the shift-sync.
            if (GameManager.CurrentState == GameState.StartMenu) return;
            if (WallsPainting.PaintingWallsActive || FloorPainting.PaintingFloorsActive) return;
            
            if (Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                TrySelectObject();
            }

            SyncAllWalls();
        }

        /// <summary>
        /// The Placing state keeps the pending command; any other state closes the picker if a
        /// command was pending, then drops the command and the sync.
        /// </summary>
        private void ResetOnGameStateChanged(GameState state)
        {
            if (state == GameState.Placing) return;
            
            if (_colorChangeCommand != null) ColorSelectionManager.instance.TurnOffColorPicker();
            ResetCommand();
            _selectAllWalls = false;
        }

        /// <summary>
        /// Unlike ResetOnGameStateChanged, this keeps _colorChangeCommand, so a later confirmation
        /// can still apply it.
        /// </summary>
        private void ResetOnNewItemSelected()
        {
            if (_colorChangeCommand != null) ColorSelectionManager.instance.TurnOffColorPicker();
            _selectAllWalls = false;
        }

        /// <summary>
        /// Slot 0 is skipped and every slot from 1 upward is overwritten. The array is assigned
        /// back because Renderer.materials returns a copy of the array.
        /// </summary>
        private void SyncAllWalls()
        {
            if (!_selectAllWalls) return;
            foreach (var wall in _allWalls)
            {
                Material[] materials = wall.rend.materials;
                for (int i = 1; i < materials.Length; i++)
                {
                    materials[i].color = _selectedWall.materials[_currentIndex].color;
                }

                wall.rend.materials = materials;
            }
        }

        private void TrySelectObject()
        {
            if(PlacingObjects.isHoveringObject) return;                 //If clicking on a piece of furniture, don't select shell
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) return;  //If clicking on an UI element, don't select shell
            
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Any furniture hit on the ray cancels the click, even if the furniture is behind the
            // wall.
            if (Physics.Raycast(ray, out var hitFurniture, int.MaxValue, furniture)) return;
            
            if (Physics.Raycast(ray, out var hitWall, int.MaxValue, walls))
            {
                // Read before CreateCommand so the command's SelectAll matches the sync mode
                // chosen by this click.
                _selectAllWalls = Input.GetKey(KeyCode.LeftShift);   //Sync all walls color if LeftShift is pressed (for the current color picker only)
                OnWallSelected?.Invoke();
                _selectedWall = hitWall.transform.gameObject.GetComponent<Renderer>();
                
                // A second ray against the surface layer finds which colorable part of the wall
                // was clicked.
                bool hitSurface = Physics.Raycast(ray, out var hit, int.MaxValue, wallSurfaceLayer);

                if (_selectedWall.GetComponentInChildren<WallColorSurface>() == null) //Old walls don't contain the "colorSurface" script, so its material is 1
                {
                    CreateCommand();    
                    _currentIndex = 1;
                    ColorSelectionManager.instance.EnableColorSelection(_selectedWall.materials[_currentIndex], false);
                    return;
                }
                
                // If the wall has surfaces but the ray missed them, the wall is still recorded as
                // selected while the previous command and slot stay in use.
                if (hitSurface && hit.transform.TryGetComponent(out WallColorSurface surface))
                {
                    CreateCommand();    
                    _currentIndex = surface.GetRendererMaterialReference;
                    ColorSelectionManager.instance.EnableColorSelection(_selectedWall.materials[_currentIndex], false);
                }
            }
            else
            {
                // Clicking empty space closes the picker and ends the shift-sync.
                ColorSelectionManager.instance.TurnOffColorPicker();
                _selectAllWalls = false;
            }
        }

        #region Command Controller
        /// <summary>
        /// Runs after the picker has already changed the material, so GetWallsColors now reads the
        /// new colors, which pair with the OldColors taken at selection.
        /// </summary>
        private void ExecuteCommand()
        {
            if (_colorChangeCommand == null) return;
            _colorChangeCommand.NewColors.Clear();
            _colorChangeCommand.NewColors.AddRange(GetWallsColors());

            CommandInvoker.ExecuteCommand(_colorChangeCommand, true);
            OnWallCommandExecuted?.Invoke();
        }

        /// <summary>
        /// Must run before the picker edits anything, so that OldColors holds the colors from
        /// before the change.
        /// </summary>
        private void CreateCommand()
        {
            _colorChangeCommand = new WallsColorChangeCommand();
            _colorChangeCommand.SelectAll = _selectAllWalls;
            _colorChangeCommand.OldColors.Clear();
            _colorChangeCommand.OldColors.AddRange(GetWallsColors());
        }

        /// <summary>
        /// Reads _colorChangeCommand.SelectAll, so a command must already exist. Each wall may
        /// appear only once in _allWalls, because Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<BaseWall, List<Color>> GetWallsColors()
        {
            Dictionary<BaseWall, List<Color>> wallDictionary = new Dictionary<BaseWall, List<Color>>();
            if (_colorChangeCommand.SelectAll)
            {
                foreach (var wall in _allWalls)
                {
                    wallDictionary.Add(wall, wall.GetComponent<BaseWall>().GetWallMaterialColors());
                }
            }
            else
            {
                var wall = _selectedWall.GetComponent<BaseWall>();
                wallDictionary.Add(wall, wall.GetWallMaterialColors());
            }

            return wallDictionary;
        }
        #endregion
        /// <summary>
        /// Removes every static handler added in Awake so that the events no longer reach a
        /// destroyed instance.
        /// </summary>
        private void OnDestroy()
        {
            SaveManager.OnGameLoaded -= ResetCommand;
            RoomCreationManager.OnRoomGenerated -= FillWallsList;
            ColorSelectionManager.OnColorCommandInvoked -= ExecuteCommand;
            GameManager.OnGameStateChanged -= ResetOnGameStateChanged;
            WallsPainting.OnWallCustomizationPressed -= ResetOnNewItemSelected;
            FloorPainting.OnFloorCustomizationPressed -= ResetOnNewItemSelected;
            PlacingObjects.OnNewObjectSet -= ResetOnNewItemSelected;
        }
    }
}
