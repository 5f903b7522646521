/*
 * Runs a floor-painting mode driven by the mouse. While the static flag is on, each frame raycasts
 * against the floor layer to preview the chosen material on the hovered tile. A left click paints
 * that tile, or every tile with Left Shift, through a command, and Escape ends the mode. Material
 * IDs and colors of all floors are snapshotted by position on entering the blueprint state and
 * after each paint, and reapplied on entering the placing state. This tool and WallsPainting
 * switch each other off, so only one of them runs.
 */
using System;
using System.Collections.Generic;
using BluePrint;
using CustomImagesUpload;
using GeneralSystems;
using GeneralSystems.Commands;
using Placing;
using RoomCreation;
using RoomCreation.Floor;
using Saving;
using Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;

namespace RoomCustomization
{
    public class FloorPainting : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the latest instance; WallsPainting uses it to end floor painting when
        /// wall painting starts.
        /// </summary>
        public static FloorPainting instance;
        
        [SerializeField] private LayerMask floorLayer;
        
        private BaseFloor _selectedFloor;
        private Renderer _floorRenderer;
        
        public static event Action OnFloorCustomizationPressed;
        public static event Action OnFloorCustomizationOffed;
        /// <summary>
        /// Update reads this to skip all work while it is off, and WallsPainting reads it to block
        /// its own hover and clicks.
        /// </summary>
        public static bool PaintingFloorsActive;

        /// <summary>
        /// Material chosen through SetNewMaterial; it goes into slot 0 of the hovered floor's
        /// preview and into each paint command.
        /// </summary>
        private string _currentMaterialID;
        
        /// <summary>
        /// State seen by the last SaveSpecificPainting call; the placing branch uses it to tell
        /// which state the switch came from.
        /// </summary>
        private GameState _previousState;
        /// <summary>
        /// Snapshot keyed by floor position, holding each floor's material IDs and colors as a
        /// WallMaterial.
        /// </summary>
        private Dictionary<Vector3, WallMaterial> _floorPainting = new Dictionary<Vector3, WallMaterial>();

        /// <summary>
        /// Both OnGameStateChanged handlers are added in this order, so on a state change painting
        /// is turned off before the snapshot is saved or reapplied. ResetFloor runs before
        /// delete-all and before a save slot switch.
        /// </summary>
        private void Awake()
        {
            instance = this;
            PlacingObjects.OnNewObjectSet += TurnOffPainting;
            GameManager.OnGameStateChanged += TurnOffPaintingOnStateChanged;
            BlueprintUI.OnBeforeDeleteAllPressed += ResetFloor;
            SaveManager.OnBeforeSaveSlotChanged += ResetFloor;
            GameManager.OnGameStateChanged += SavePaintings;
            CustomImageUploadState.OnCustomImageUploadShown += TurnOffPainting;
        }

        /// <summary>
        /// Order per frame: update the hover preview, then handle a click on it, then check Escape.
        /// </summary>
        private void Update()
        {
            if (!PaintingFloorsActive)
            {
                return;
            }
            TryChangeFloorMaterial();
            TryPaintFloor();
            TryTurnOffPainting();
        }

        private void TryChangeFloorMaterial()
        {
            if (WallsPainting.PaintingWallsActive) return;
            
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out var hit, int.MaxValue, floorLayer))
            {
                // Same tile as last frame: keep the existing preview instead of rebuilding it
                // every frame.
                if (_selectedFloor != null && hit.transform.gameObject == _selectedFloor.gameObject)
                {
                    return;
                }
                // Moving to another tile removes the preview from the old one first.
                if (_selectedFloor != null)
                {
                    RestoreFloor();
                }
                
                _selectedFloor = hit.transform.gameObject.GetComponent<BaseFloor>();

                // Copy the tile's IDs and replace only slot 0 with the chosen material, e.g. [a,
                // b] previews as [current, b]; at least one ID is expected.
                List<string> floorMaterialIDs = new List<string>();
                floorMaterialIDs.AddRange(_selectedFloor.GetFloorMaterialIds());
                floorMaterialIDs[0] = _currentMaterialID;
                _selectedFloor.HoverFloor(floorMaterialIDs);
                return;
            }
            // The ray missed every floor, so drop the preview and the selection; a click now does
            // nothing.
            RestoreFloor();
            ResetTool();
        }

        private void RestoreFloor()
        {
            if (_selectedFloor != null)
            {
                _selectedFloor.RemoveFloorHover();    
            }
        }

        private void ResetTool()
        {
            _selectedFloor = null;
        }

        /// <summary>
        /// Entry point for a material button: raises the pressed event, switches wall painting off
        /// so only one tool runs, then activates floor painting with the given ID.
        /// </summary>
        public void SetNewMaterial(string materialID)
        {
            OnFloorCustomizationPressed?.Invoke();
            
            if (WallsPainting.PaintingWallsActive)
            {
                WallsPainting.instance.TurnOffPainting();
            }
            
            PaintingFloorsActive = true;
            _currentMaterialID = materialID;
        }

        private void TryPaintFloor()
        {
            if (!PaintingFloorsActive)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                // A click paints only when a tile is hovered, the pointer is not over UI and wall
                // painting is off.
                if (_selectedFloor == null)
                {
                    return;
                }
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    return;
                }
                if (WallsPainting.PaintingWallsActive)
                {
                    return;
                }
                
                // Clear the preview before painting. Left Shift paints every tile and ends the
                // mode; a plain click paints one tile and keeps the mode on.
                RestoreFloor();
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    PaintAllFloorTiles();
                }
                else
                {
                    PaintFloorTile();
                }

                // Snapshot all floors right after painting, so _floorPainting holds the new
                // materials.
                SavePaintings(GameState.BluePrint);
            }
        }

        /// <summary>
        /// Paints a copy of RoomCreationManager's floor tile list with the current material in one
        /// command, then ends painting mode. playSound is false when ResetFloor calls it.
        /// </summary>
        private void PaintAllFloorTiles(bool playSound = true)
        {
            List<GameObject> floorTiles = new List<GameObject>();
            floorTiles.AddRange(RoomCreationManager.instance.FloorTiles);
            CommandInvoker.ExecuteCommand(new FloorPaintingCommand(floorTiles, _currentMaterialID), true);
            
            if (playSound)
            {
                AudioManager.instance.PlayOneShotSound(AudioClipType.PaintingWalls);    
            }
            
            PaintingFloorsActive = false;
            ResetTool();
            OnFloorCustomizationOffed?.Invoke();
        }

        /// <summary>
        /// Paints only the hovered tile. Clearing the selection makes the next frame's raycast pick
        /// the tile up again and show a fresh preview.
        /// </summary>
        private void PaintFloorTile()
        {
            AudioManager.instance.PlaySound(AudioClipType.PaintingWalls);
            List<GameObject> floorTiles = new List<GameObject>();
            floorTiles.Add(_selectedFloor.gameObject);
            CommandInvoker.ExecuteCommand(new FloorPaintingCommand(floorTiles, _currentMaterialID), true);
            ResetTool();
        }
        
        /// <summary>
        /// SetNewMaterial raises the pressed event and turns painting on, then every tile is
        /// repainted with material "1" without sound and painting ends again. Emptying the snapshot
        /// means a later switch to Placing has nothing to reapply.
        /// </summary>
        private void ResetFloor()
        {
            SetNewMaterial("1");
            PaintAllFloorTiles(false);
            _floorPainting.Clear();
        }

        private void TryTurnOffPainting()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                TurnOffPainting();
            }
        }
        
        /// <summary>
        /// Any state other than Placing ends painting here. Placing is handled at the end of
        /// SavePaintings, so every state change ends the mode.
        /// </summary>
        private void TurnOffPaintingOnStateChanged(GameState state)
        {
            if (state != GameState.Placing)
            {
                TurnOffPainting();
            }
        }
        
        /// <summary>
        /// Clears the flag, the preview and the selection, then raises the off event; WallsPainting
        /// and the subscribed events also call it.
        /// </summary>
        public void TurnOffPainting()
        {
            PaintingFloorsActive = false;
            RestoreFloor();
            ResetTool();
            OnFloorCustomizationOffed?.Invoke();
        }
        
        /// <summary>
        /// Runs on state changes and is also called with BluePrint after each paint; only a real
        /// switch to Placing goes past the snapshot step to end the mode.
        /// </summary>
        private void SavePaintings(GameState state)
        {
            SaveSpecificPainting(state, _floorPainting, RoomCreationManager.instance.FloorPos, RoomCreationManager.instance.GetFloor);

            if (state != GameState.Placing)
            {
                return;
            }
            
            OnFloorCustomizationOffed?.Invoke();
            TurnOffPainting();
        }

        /// <summary>
        /// BluePrint rebuilds the snapshot from every floor position and skips positions with no
        /// floor. Placing repaints each stored floor unless the previous state was MainMenu or
        /// Screenshotting, e.g. MainMenu then Placing skips the repaint. Every call records the
        /// state as _previousState.
        /// </summary>
        private void SaveSpecificPainting(GameState state, Dictionary<Vector3, WallMaterial> paintingDict, List<Vector3> positions, Func<Vector3, BaseFloor> getFloorFunc)
        {
            if (state == GameState.BluePrint)
            {
                paintingDict.Clear();
                foreach (Vector3 pos in positions)
                {
                    BaseFloor floor = getFloorFunc(pos);
                    if (floor != null)
                    {
                        paintingDict.Add(pos, new WallMaterial(floor.GetFloorMaterialIds(), floor.GetFloorMaterialColors()));
                    }
                }
            }
            else if (state == GameState.Placing && _previousState != GameState.MainMenu && _previousState != GameState.Screenshotting)
            {
                foreach (var painting in paintingDict)
                {
                    BaseFloor floor = getFloorFunc(painting.Key);
                    if (floor == null) continue;
                    
                    floor.PaintFloor(painting.Value.MaterialIDs, painting.Value.MaterialColors);
                }
            }
            
            _previousState = state;
        }

        
        
        /// <summary>
        /// Static events outlive this component, so each subscription made in Awake is removed
        /// here.
        /// </summary>
        private void OnDestroy()
        {
            PlacingObjects.OnNewObjectSet -= TurnOffPainting;
            GameManager.OnGameStateChanged -= TurnOffPaintingOnStateChanged;
            BlueprintUI.OnBeforeDeleteAllPressed -= ResetFloor;
            SaveManager.OnBeforeSaveSlotChanged -= ResetFloor;
            GameManager.OnGameStateChanged -= SavePaintings;
            CustomImageUploadState.OnCustomImageUploadShown -= TurnOffPainting;
        }
    }

}
