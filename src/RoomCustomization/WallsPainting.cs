/*
 * Runs a wall-painting mode. While the static flag is on, each frame raycasts against the walls
 * layer to preview the chosen material on the hovered wall, or on the hovered surface of a wall
 * with WallColorSurface children. A left click paints it through a command, and Left Shift paints
 * every wall and column. Material IDs and colors of walls and columns are snapshotted by position
 * in separate dictionaries on blueprint entry, after each paint and after color commands, and
 * reapplied on entering the placing state. Starting this mode switches floor painting off; Escape
 * or a state change ends it.
 */
using System;
using System.Collections.Generic;
using BluePrint;
using CustomImagesUpload;
using GeneralSystems;
using GeneralSystems.Commands;
using Placing;
using RoomCreation;
using RoomCreation.Walls;
using RoomCreation.Walls.Coloring;
using Saving;
using Audio;
using ColorSelection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;

namespace RoomCustomization
{
    public class WallsPainting : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; FloorPainting uses it to end wall painting when floor painting starts.
        /// </summary>
        public static WallsPainting instance;
        
        [SerializeField] private LayerMask wallsLayer;
        
        private BaseWall _selectedWall;
        private Renderer _wallRenderer;
        
        public static event Action OnWallCustomizationPressed;
        public static event Action OnWallCustomizationOffed;
        /// <summary>
        /// Update reads this to skip all work while it is off, and FloorPainting reads it to block
        /// its own hover and clicks.
        /// </summary>
        public static bool PaintingWallsActive;

        /// <summary>
        /// Material chosen through SetNewMaterial; it goes into the preview and into each paint
        /// command.
        /// </summary>
        private string _currentMaterialID;
        
        /// <summary>
        /// Layer of the separate paintable surfaces inside a wall, hit by a second raycast.
        /// </summary>
        [SerializeField] private LayerMask wallSurfaceLayer;
        /// <summary>
        /// Any hit on this layer freezes the hover for that frame.
        /// </summary>
        [SerializeField] private LayerMask wallBlockerSurfaceLayer;
        /// <summary>
        /// Surface transform hit when the wall was selected; each frame compares against it to
        /// detect a move to another surface of the same wall.
        /// </summary>
        private Transform _selectedSurface;
        /// <summary>
        /// Set only when the hovered transform has a WallColorSurface; while it is null, PaintWall
        /// refuses to paint a multi-surface wall.
        /// </summary>
        private WallColorSurface _currentWallSurface;
        /// <summary>
        /// True when the selected wall has any WallColorSurface child, so painting targets one
        /// surface index instead of slot 0.
        /// </summary>
        private bool _selectedWallHasMultipleSurfaces;
        
        /// <summary>
        /// Set once per SavePaintings call, after both dictionaries are handled.
        /// </summary>
        private GameState _previousState;
        /// <summary>
        /// Snapshots keyed by position, each holding a WallMaterial of material IDs and colors.
        /// Columns and walls are kept apart because they are looked up through different getters.
        /// </summary>
        private Dictionary<Vector3, WallMaterial> _columnsPainting = new Dictionary<Vector3, WallMaterial>();
        private Dictionary<Vector3, WallMaterial> _wallsPainting = new Dictionary<Vector3, WallMaterial>();

        /// <summary>
        /// OnWallCommandExecuted from the color selection re-snapshots the walls so color changes
        /// are kept. Both state-change handlers fire in the order they are added.
        /// </summary>
        private void Awake()
        {
            instance = this;
            PlacingObjects.OnNewObjectSet += TurnOffPainting;
            GameManager.OnGameStateChanged += TurnOffPaintingOnStateChanged;
            BlueprintUI.OnBeforeDeleteAllPressed += ResetAllWalls;
            SaveManager.OnBeforeSaveSlotChanged += ResetAllWalls;
            GameManager.OnGameStateChanged += SavePaintings;
            WallsColorSelection.OnWallCommandExecuted += OnWallsColorChanged;
            CustomImageUploadState.OnCustomImageUploadShown += TurnOffPainting;
        }

        /// <summary>
        /// Per frame: update the hover, then handle a click, then check Escape.
        /// </summary>
        private void Update()
        {
            if (!PaintingWallsActive)
            {
                return;
            }
            TryChangeWallMaterial();
            TryPaintWall();
            TryTurnOffPainting();
        }

        private void TryChangeWallMaterial()
        {
            if (FloorPainting.PaintingFloorsActive) return;
            
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out var hit, int.MaxValue, wallsLayer))
            {
                // The surface and blocker rays are tested along the whole ray, so a hit at any
                // distance counts, not only one in front of the wall.
                bool surfaceHit =
                    Physics.Raycast(ray, out RaycastHit surfaceHitInfo, int.MaxValue, wallSurfaceLayer);
                
                // A blocker hit leaves the current preview and selection untouched for this frame.
                if (Physics.Raycast(ray, out RaycastHit surfaceBlockerHitInfo, int.MaxValue, wallBlockerSurfaceLayer))
                {
                    return;
                }
                
                // Same wall and same surface as last frame: keep the existing preview.
                if (_selectedWall != null && hit.transform.gameObject == _selectedWall.gameObject && _selectedSurface != null && surfaceHitInfo.transform == _selectedSurface)
                {
                    return;
                }
                if (_selectedWall != null)
                {
                    RestoreWall();
                }
                
                // Select the new wall and hovered surface; the surface component is resolved below
                // only for multi-surface walls.
                _selectedWall = hit.transform.gameObject.GetComponent<BaseWall>();
                _selectedSurface = surfaceHitInfo.transform;
                _currentWallSurface = null;

                List<string> wallMaterialsIDs = new List<string>();
                wallMaterialsIDs.AddRange(_selectedWall.GetWallMaterialIds());

                // A wall without WallColorSurface children previews the material in slot 0.
                if (_selectedWall.GetComponentInChildren<WallColorSurface>() == null)
                {
                    wallMaterialsIDs[0] = _currentMaterialID;
                    _selectedWall.HoverWall(wallMaterialsIDs);
                    _selectedWallHasMultipleSurfaces = false;
                }
                else
                {
                    _selectedWallHasMultipleSurfaces = true;
                    // On a multi-surface wall only the hovered surface's slot changes, e.g. IDs
                    // [a, b, c] with surface index 2 preview as [a, b, current]. With no surface
                    // under the ray, the preview shows the wall unchanged.
                    if (surfaceHit && _selectedSurface.TryGetComponent(out WallColorSurface surface))
                    {
                        _currentWallSurface = surface;
                        wallMaterialsIDs[surface.GetSurfaceMaterialIndex] = _currentMaterialID;
                    }
                    
                    _selectedWall.HoverWall(wallMaterialsIDs);
                }
                return;
            }
            // The ray missed every wall, so drop the preview and the selection; a click now does
            // nothing.
            RestoreWall();
            ResetTool();
        }
        
        private void RestoreWall()
        {
            if (_selectedWall != null)
            {
                _selectedWall.RemoveWallHover();    
            }
        }

        /// <summary>
        /// Clears all three selection fields together, so the hover check starts fresh next frame.
        /// </summary>
        private void ResetTool()
        {
            _selectedWall = null;
            _selectedSurface = null;
            _currentWallSurface = null;
        }

        /// <summary>
        /// Raises the pressed event, turns floor painting off, then activates wall painting with
        /// the given ID.
        /// </summary>
        public void SetNewMaterial(string materialID)
        {
            OnWallCustomizationPressed?.Invoke();
            
            if (FloorPainting.PaintingFloorsActive)
            {
                FloorPainting.instance.TurnOffPainting();
            }
            
            PaintingWallsActive = true;
            _currentMaterialID = materialID;
        }

        private void TryPaintWall()
        {
            if (!PaintingWallsActive)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // A click paints only when a wall is hovered, the pointer is not over UI and floor
                // painting is off.
                if (_selectedWall == null)
                {
                    return;
                }
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    return;
                }
                if (FloorPainting.PaintingFloorsActive)
                {
                    return;
                }

                // Clear the preview first. Left Shift paints all walls and columns and ends the
                // mode; a plain click paints one wall or surface and keeps the mode on.
                RestoreWall();
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    PaintAllWalls();
                }
                else
                {
                    PaintWall();
                }

                // Snapshot both dictionaries right after painting, so they hold the new materials.
                SavePaintings(GameState.BluePrint);
            }
        }

        /// <summary>
        /// Walls and columns go into one command with surface index 0, and the mode ends
        /// afterwards. playSound is false when ResetAllWalls calls it.
        /// </summary>
        private void PaintAllWalls(bool playSound = true)
        {
            List<GameObject> walls = new List<GameObject>();
            walls.AddRange(RoomCreationManager.instance.Walls);
            walls.AddRange(RoomCreationManager.instance.Columns);
            CommandInvoker.ExecuteCommand(new WallsPaintingCommand(walls, _currentMaterialID, 0, true), true);
            
            if (playSound)
            {
                AudioManager.instance.PlayOneShotSound(AudioClipType.PaintingWalls);    
            }
            
            PaintingWallsActive = false;
            ResetTool();
            OnWallCustomizationOffed?.Invoke();
        }

        /// <summary>
        /// On a multi-surface wall with no surface hovered, the click is dropped with no sound and
        /// no command.
        /// </summary>
        private void PaintWall()
        {
            if (_selectedWallHasMultipleSurfaces && _currentWallSurface == null)
            {
                return;
            }

            AudioManager.instance.PlaySound(AudioClipType.PaintingWalls);

            // Single-surface walls always paint index 0.
            int surfaceIndex = _selectedWallHasMultipleSurfaces ? _currentWallSurface.GetSurfaceMaterialIndex : 0;
            
            List<GameObject> walls = new List<GameObject>();
            walls.Add(_selectedWall.gameObject);
            CommandInvoker.ExecuteCommand(new WallsPaintingCommand(walls, _currentMaterialID, surfaceIndex, false),
                true);
            // Clearing the selection makes the next frame re-hover the wall and show a fresh
            // preview.
            ResetTool();
        }

        /// <summary>
        /// Repaints every wall and column with material "1" without sound, which leaves painting
        /// off. Emptying both snapshots means a later switch to Placing reapplies nothing.
        /// </summary>
        private void ResetAllWalls()
        {
            SetNewMaterial("1");
            PaintAllWalls(false);
            _columnsPainting.Clear();
            _wallsPainting.Clear();
        }

        private void TryTurnOffPainting()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                TurnOffPainting();
            }
        }
        
        /// <summary>
        /// States other than Placing end painting here; Placing ends it at the end of
        /// SavePaintings.
        /// </summary>
        private void TurnOffPaintingOnStateChanged(GameState state)
        {
            if (state != GameState.Placing)
            {
                TurnOffPainting();
            }
        }
        
        /// <summary>
        /// Public so FloorPainting and the subscribed events can end the mode; clears the flag, the
        /// preview and the selection, then raises the off event.
        /// </summary>
        public void TurnOffPainting()
        {
            PaintingWallsActive = false;
            RestoreWall();
            ResetTool();
            OnWallCustomizationOffed?.Invoke();
        }
        
        /// <summary>
        /// Called on state changes, after each paint and after wall color commands.
        /// </summary>
        private void SavePaintings(GameState state)
        {
            SaveSpecificPainting(state, _columnsPainting, RoomCreationManager.instance.ColumnPos, RoomCreationManager.instance.GetColumn);
            SaveSpecificPainting(state, _wallsPainting, RoomCreationManager.instance.WallsPos, RoomCreationManager.instance.GetWall);
            // Set only after both passes, so the column pass and the wall pass see the same
            // previous state. Setting it between them would let the wall pass see the current
            // state as the previous one.
            _previousState = state;

            // Only a real switch to Placing goes on to end painting mode.
            if (state != GameState.Placing)
            {
                return;
            }
            
            OnWallCustomizationOffed?.Invoke();
            TurnOffPainting();
        }

        /// <summary>
        /// BluePrint rebuilds the snapshot from every position that still has a wall. Placing
        /// repaints stored walls unless the previous state was MainMenu or Screenshotting.
        /// Positions with no wall are skipped in both branches.
        /// </summary>
        private void SaveSpecificPainting(GameState state, Dictionary<Vector3, WallMaterial> paintingDict, List<Vector3> positions, Func<Vector3, BaseWall> getWallFunc)
        {

            if (state == GameState.BluePrint)
            {
                paintingDict.Clear();
                foreach (Vector3 pos in positions)
                {
                    BaseWall wall = getWallFunc(pos);
                    if (wall != null)
                    {
                        paintingDict.Add(pos, new WallMaterial(wall.GetWallMaterialIds(), wall.GetWallMaterialColors()));
                    }
                }
            }
            else if (state == GameState.Placing && _previousState != GameState.MainMenu && _previousState != GameState.Screenshotting)
            {
                foreach (var painting in paintingDict)
                {
                    BaseWall wall = getWallFunc(painting.Key);
                    if (wall == null) continue;
                    
                    wall.PaintWall(painting.Value.MaterialIDs, painting.Value.MaterialColors, false);
                }
            }
        }

        /// <summary>
        /// Re-snapshot after a wall color command, so the stored colors match the walls.
        /// </summary>
        private void OnWallsColorChanged()
        {
            SavePaintings(GameState.BluePrint);
        }
        
        /// <summary>
        /// Static events outlive the component, so every subscription made in Awake is removed.
        /// </summary>
        private void OnDestroy()
        {
            PlacingObjects.OnNewObjectSet -= TurnOffPainting;
            GameManager.OnGameStateChanged -= TurnOffPaintingOnStateChanged;
            BlueprintUI.OnBeforeDeleteAllPressed -= ResetAllWalls;
            SaveManager.OnBeforeSaveSlotChanged -= ResetAllWalls;
            GameManager.OnGameStateChanged -= SavePaintings;
            WallsColorSelection.OnWallCommandExecuted -= OnWallsColorChanged;
            CustomImageUploadState.OnCustomImageUploadShown -= TurnOffPainting;
        }
    }

}
