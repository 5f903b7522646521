/*
 * Lets the player click furniture while in the Placing state, swaps its materials to a highlight
 * material and shows an action menu over it. Menu buttons and keys then move, scale, mirror,
 * delete, toggle collision or duplicate the piece. The selection lives in _selectedObject,
 * _selectedObjectRenderer and _objectMaterials, and the original materials are kept on the
 * FurniturePiece so DeselectObject can restore them. Many unrelated UI and state events call
 * DeselectObject, which returns early when nothing is selected.
 */
using ColorSelection;
using Furniture;
using GeneralSystems;
using GeneralSystems.Commands;
using GeneralSystems.Switchable;
using RoomCustomization;
using Scaling;
using UI.MenuSelecting;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Placing
{
    public class ObjectSelecting : MonoBehaviour
    {
        /// <summary>
        /// Raised at the end of SelectObject and DeselectObject respectively.
        /// </summary>
        public static event System.Action OnObjectSelected;
        public static event System.Action OnObjectDeselected;

        [SerializeField]
        private SelectingMenu selectedObjectMenu;
        [SerializeField]
        private Button moveButton;
        [SerializeField]
        private Button deleteButton;
        [SerializeField]
        private Button scaleButton;
        [SerializeField]
        private Button mirrorButton;
        [SerializeField]
        private Button collisionButton;

        [SerializeField]
        private LayerMask furnitureLayer;
        [SerializeField]
        private Material selectedMaterial;
        [SerializeField]
        private Transform defaultParent;
        
        /// <summary>
        /// Null means nothing is selected; every action except deselect expects it to be set.
        /// </summary>
        private GameObject _selectedObject;
        private Renderer _selectedObjectRenderer;
        /// <summary>
        /// Copy of the piece's original materials, restored onto the renderer before a move, scale,
        /// delete or color change.
        /// </summary>
        private Material[] _objectMaterials = new Material[0];

        private const float DEFAULT_OBJECTS_SCALE = 100f;

        /// <summary>
        /// Static flag set true in SelectObject and false in DeselectObject.
        /// </summary>
        public static bool objectSelected;

        /// <summary>
        /// Subscribes to static events from other systems; OnDestroy removes each subscription so
        /// those events stop calling into this component after it is destroyed.
        /// </summary>
        void Awake()
        {
            moveButton.onClick.AddListener(SetNewHoveringObject);
            deleteButton.onClick.AddListener(RemoveObject);
            scaleButton.onClick.AddListener(ScaleObject);
            mirrorButton.onClick.AddListener(MirrorObject);
            collisionButton.onClick.AddListener(ToggleObjectCollision);
            
            PlacingObjects.OnNewObjectSet += DeselectObject;
            
            ColorSelectionManager.OnColorSelectionClosed += DeselectObject;
            
            ScaleToolManager.OnScaleSelectionClosed += DeselectObject;
            
            WallsPainting.OnWallCustomizationPressed += DeselectObject;
            FloorPainting.OnFloorCustomizationPressed += DeselectObject;
            
            FloorColorSelection.OnFloorSelected += DeselectObject;
            WallsColorSelection.OnWallSelected += DeselectObject;
            
            GameManager.OnGameStateChanged += DeselectObjectOnStateChanged;
            
            ColorButton.OnColorButtonPressed += CloseMenuOnChangeObjectColor;
            SelectingMenu.OnOptionSelected += DeselectObject;
        }

        void Update()
        {
            // Input is ignored outside Placing and while wall or floor painting is active.
            if (GameManager.CurrentState != GameState.Placing)
            {
                return;
            }
            
            if (WallsPainting.PaintingWallsActive)
            {
                return;
            }
            if (FloorPainting.PaintingFloorsActive)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                TrySelectObject();
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DeselectObject();
            }
            
            // Ctrl+V duplicates the selection, but not while color selection is active.
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.V) && _selectedObject != null && !ColorSelectionManager.instance.ColorSelectionActive)
            {
                DuplicateObjectAsync();
            }

            if (Input.GetKeyDown(KeyCode.Delete) && _selectedObject != null)
            {
                RemoveObject();
            }
            
            if (Input.GetKeyDown(KeyCode.B) && _selectedObject != null)
            {
                ToggleObjectCollision();
                // The keyboard path also flips the menu's collision icon.
                selectedObjectMenu.ToggleCollisionIcon();
            }
            
            if (Input.GetKeyDown(KeyCode.M) && _selectedObject != null)
            {
                SetNewHoveringObject();
            }

            if (_selectedObject != null)
            {
                // Keeps the menu at the screen position of the selected renderer's bounds center
                // each frame.
                selectedObjectMenu.transform.position = Camera.main.WorldToScreenPoint(_selectedObjectRenderer.bounds.center);
            }
        }
        
        void TrySelectObject()
        {
            // No selection while a piece is being placed, or when PlacingObjects blocks it.
            if (PlacingObjects.isHoveringObject || !PlacingObjects.canSelectObject)
            {
                return;
            }
            
            // if is hovering a UI element then block the raycast
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }
            
            // Only the furnitureLayer is hit. On a hit, the previous selection is deselected first
            // so its materials are restored before the fields are overwritten. A miss also
            // deselects.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, int.MaxValue, furnitureLayer))
            {
                DeselectObject();
                _selectedObject = hit.transform.gameObject;

                FurniturePiece furniturePiece = _selectedObject.GetComponent<FurniturePiece>();

                _selectedObjectRenderer = _selectedObject.GetComponent<Renderer>();
                
                furniturePiece.UnHideObject();
                
                // Stores the renderer's current materials on the piece before SelectObject
                // replaces them; DeselectObject writes them back from here.
                furniturePiece.materials = _selectedObjectRenderer.materials;
                furniturePiece.objectSelected = true;
                
                SelectObject();
                
                selectedObjectMenu.gameObject.SetActive(true);
                selectedObjectMenu.InitializeMenu(furniturePiece);
                selectedObjectMenu.transform.position = Camera.main.WorldToScreenPoint(_selectedObjectRenderer.bounds.center);
            }
            else
            {
                DeselectObject();
            }
        }
        
        /// <summary>
        /// Copies the stored materials into _objectMaterials, then fills an array of the same
        /// length with selectedMaterial. For example, a three-slot piece shows selectedMaterial in
        /// all three slots. Switchables marked DisableOnSelect are turned off while selected.
        /// </summary>
        void SelectObject()
        {
            FurniturePiece furniturePiece = _selectedObject.GetComponent<FurniturePiece>();
            
            _objectMaterials = new Material[furniturePiece.materials.Length];

            for (int i = 0; i < _objectMaterials.Length; i++)
            {
                _objectMaterials[i] = furniturePiece.materials[i];
            }
            
            Material[] newMaterials = new Material[_objectMaterials.Length];

            for (int i = 0; i < newMaterials.Length; i++)
            {
                newMaterials[i] = selectedMaterial;
            }
            
            _selectedObjectRenderer.materials = newMaterials;

            objectSelected = true;

            if (_selectedObject.TryGetComponent(out ISwitchable switchable))
            {
                if(switchable.DisableOnSelect)
                {
                    switchable.TurnOff();
                }
            }

            ColorSelectionManager.instance.TurnOffColorPicker();
            
            OnObjectSelected?.Invoke();
        }

        void DeselectObjectOnStateChanged(GameState state)
        {
            if (state != GameState.Placing)
            {
                DeselectObject();
            }
        }
        
        /// <summary>
        /// Restores a DisableOnSelect switchable to its ActiveState (on if true, off if false),
        /// puts the stored materials back and clears the selection.
        /// </summary>
        void DeselectObject()
        {
            if (_selectedObject == null)
            {
                return;
            }

            if (_selectedObject.TryGetComponent(out ISwitchable switchable))
            {
                if (switchable.DisableOnSelect)
                {
                    if (switchable.ActiveState)
                    {
                        switchable.TurnOn();
                    }
                    else
                    {
                        switchable.TurnOff();
                    }
                }
            }
            
            FurniturePiece furniturePiece = _selectedObject.GetComponent<FurniturePiece>();
            _selectedObjectRenderer.materials = furniturePiece.materials;

            furniturePiece.objectSelected = false;

            objectSelected = false;
            
            ResetObject();
            
            ColorSelectionManager.instance.TurnOffColorPicker();
            
            OnObjectDeselected?.Invoke();
        }
        /// <summary>
        /// Only clears the reference and hides the menu; callers that need the original look
        /// restore materials before calling it.
        /// </summary>
        void ResetObject()
        {
            _selectedObject = null;
            selectedObjectMenu.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restores the original materials, then hands the piece to PlacingObjects as the hovering
        /// object after creating a placing command; moves pass false where duplicates pass true.
        /// </summary>
        void SetNewHoveringObject()
        {
            _selectedObjectRenderer.materials = _objectMaterials;

            PlacingObjects.instance.CreatePlacingCommand(_selectedObject, false);
            FurniturePiece furniture = _selectedObject.GetComponent<FurniturePiece>();
            PlacingObjects.instance.SetHoveringObject(_selectedObject, furniture.type);

            ResetObject();
        }

        /// <summary>
        /// Restores the original materials and hands the piece to the scale tool.
        /// </summary>
        void ScaleObject()
        {
            _selectedObjectRenderer.materials = _objectMaterials;

            ScaleToolManager.instance.EnableScaleTool(_selectedObject);

            ResetObject();
        }
        /// <summary>
        /// Mirror and collision toggles go through CommandInvoker as command objects.
        /// </summary>
        void MirrorObject()
        {
            CommandInvoker.ExecuteCommand(new MirrorCommand(_selectedObject), true);
        }
        
        void ToggleObjectCollision()
        {
            CommandInvoker.ExecuteCommand(new CollisionCommand(_selectedObject.GetComponent<FurniturePiece>()), true);
        }

        /// <summary>
        /// Uses the direct default prefab when one exists and finishes at once. Otherwise it
        /// instantiates the addressable prefab, and DuplicateObject runs only when that load
        /// succeeds. The lambda captures type and the source piece, so it still copies from that
        /// source if the selection changes before completion.
        /// </summary>
        void DuplicateObjectAsync()
        {
            FurniturePiece furniturePiece = _selectedObject.GetComponent<FurniturePiece>();
            string type = furniturePiece.type;
            GameObject defaultPrefab = Storage.GetObjectDefaultPrefab(type);
            if (defaultPrefab != null)
            {
                GameObject duplicate =
                    Instantiate(defaultPrefab, _selectedObject.transform.position, _selectedObject.transform.rotation, defaultParent);
                
                DuplicateObject(type, duplicate, furniturePiece);
                return;
            }
            
            Storage.GetObjectPrefab(type).InstantiateAsync(_selectedObject.transform.position, _selectedObject.transform.rotation, defaultParent).Completed +=
                (asyncOperationHandle) =>
                {
                    if (asyncOperationHandle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
                    {
                        DuplicateObject(type, asyncOperationHandle.Result, furniturePiece);
                    }
                };
        }

        /// <summary>
        /// Clones each stored original material so the duplicate shares no material instances with
        /// the source.
        /// </summary>
        void DuplicateObject(string type, GameObject duplicatedObject, FurniturePiece furniturePiece)
        {
            duplicatedObject.SetActive(true);
            
            Material[] duplicatedMaterials = new Material[furniturePiece.materials.Length];

            for (int i = 0; i < furniturePiece.materials.Length; i++)
            {
                duplicatedMaterials[i] = new Material(furniturePiece.materials[i]);
            }

            // Scale is read from the source before it is deselected.
            Vector3 scale = furniturePiece.transform.localScale;

            // Restores the source's materials before the selection switches to the duplicate.
            DeselectObject();

            _selectedObject = duplicatedObject;
            _selectedObjectRenderer = duplicatedObject.GetComponent<Renderer>();

            duplicatedObject.transform.localScale = scale;

            if (!duplicatedObject.TryGetComponent(out FurniturePiece furniture))
            {
                furniture = duplicatedObject.AddComponent<FurniturePiece>();
            }
            furniture.materials = duplicatedMaterials;
            furniture.UnHideObject();
            furniture.collisionActive = furniturePiece.collisionActive;
            if (furniturePiece.isMirrored)
            {
                furniture.MirrorObject();
            }

            // With the duplicate selected, this writes duplicatedMaterials onto its renderer,
            // since DeselectObject assigns furniture.materials, and then clears the selection.
            DeselectObject();

            PlacingObjects.instance.CreatePlacingCommand(duplicatedObject, true);
            // The duplicate becomes the hovering object, so the player places it like a moved
            // piece.
            PlacingObjects.instance.SetHoveringObject(duplicatedObject, furniturePiece.type);
        }

        void RemoveObject()
        {
            // Puts back the original materials so the deleted object does not keep the highlight
            // material.
            _selectedObjectRenderer.materials = _objectMaterials;
            
            CommandInvoker.ExecuteCommand(new DeleteCommand(_selectedObject, _selectedObject.transform.localPosition, _selectedObject.transform.localEulerAngles), true);
            
            ResetObject();
        }

        /// <summary>
        /// Restores the original materials and hides the menu but leaves _selectedObject set.
        /// </summary>
        void CloseMenuOnChangeObjectColor()
        {
            _selectedObjectRenderer.materials = _objectMaterials;
            selectedObjectMenu.gameObject.SetActive(false);
        }
        
        private void OnDestroy()
        {
            PlacingObjects.OnNewObjectSet -= DeselectObject;
            
            ColorSelectionManager.OnColorSelectionClosed -= DeselectObject;

            ScaleToolManager.OnScaleSelectionClosed -= DeselectObject;
            
            WallsPainting.OnWallCustomizationPressed -= DeselectObject;
            FloorPainting.OnFloorCustomizationPressed -= DeselectObject;
            
            FloorColorSelection.OnFloorSelected -= DeselectObject;
            WallsColorSelection.OnWallSelected -= DeselectObject;
            
            GameManager.OnGameStateChanged -= DeselectObjectOnStateChanged;
            
            ColorButton.OnColorButtonPressed -= CloseMenuOnChangeObjectColor;
            SelectingMenu.OnOptionSelected -= DeselectObject;
        }
    }

}
