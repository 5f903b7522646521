/*
 * Drives interactive furniture placement. A chosen item becomes a hovering object that follows the
 * mouse ray each frame, turns with the scroll wheel, and shows a red material while it cannot be
 * placed. A click either places it directly or hands its end pose to a PlacingCommand run through
 * CommandInvoker. Placing drops it with a short tween and, over an additional surface, binds it to
 * the furniture beneath with a ParentConstraint that is recorded in that parent's childObjects.
 * Saved items are rebuilt through PlaceObjectFromSave, and every placed item is tracked in
 * SpawnedFurniture, which the removal paths keep in step with destroyed objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Furniture;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using DG.Tweening;
using GeneralSystems;
using GeneralSystems.Commands;
using GeneralSystems.Switchable;
using RoomCreation;
using RoomCustomization;
using PetsDLC;
using Utils;
using Saving;
using UnityEngine.Animations;
using UnityEngine.EventSystems;
using UnityEngine.ResourceManagement.AsyncOperations;
using Object = UnityEngine.Object;
using BluePrint;
using Audio;
using ObjectsCustomization;
using Scaling;

namespace Placing
{
    public class PlacingObjects : MonoBehaviour
    {
        #region fields and properties

        /// <summary>
        /// Singleton reference assigned in Awake; the last instance to wake wins.
        /// </summary>
        public static PlacingObjects instance;
        private const float SPAWNED_OBJECT_OFFSET = 1000;
        /// <summary>
        /// Used in two ways: as the divisor that turns a parent's localScale into a ratio when
        /// storing parentOffset, and as the height of the room bounds in RemoveConflictObjects.
        /// </summary>
        private const float BASE_OBJECT_SCALE = 100;
        private const float SNAP_ROTATION_AMOUNT = 45;
        private const float PRECISE_ROTATION_STEP = 2;
        private const float TWEEN_Y_OFFSET = 0.1f;
        private const float TWEEN_TIME = .15f;
        private const float ADDITIONAL_SURFACE_LAYER = 10;
        private const float FLOOR_SURFACE_LAYER = 7f;
        private const float OVERLAP_CIRCLE_RADIUS = 0.1f;

        /// <summary>
        /// Static events shared across the game; subscribers live outside this class, so each raise
        /// reaches every listener regardless of which instance raised it.
        /// </summary>
        public static event Action OnObjectPlaced;
        public static event Action<Vector3, Vector3> OnObjectTweenFinished;
        public static event Action OnNewObjectSet;
        public static event Action OnHoveringObjectRemoved;
        public static event Action OnFurnitureElementLoaded;

        private PlacingCommand _placingCommand;
        [SerializeField] private Transform defaultParent;

        /// <summary>
        /// The object currently following the mouse; null when nothing is being placed, which makes
        /// LateUpdate skip all placement input.
        /// </summary>
        private GameObject _hoveringObject;
        private Renderer _objectRenderer;

        private MeshCollider _meshCollider;
        /// <summary>
        /// Cached copy of the hovering renderer's own materials, swapped back in when placement
        /// becomes legal again.
        /// </summary>
        private Material[] _objectMaterials = Array.Empty<Material>();
        /// <summary>
        /// Same length as _objectMaterials with every slot set to redMaterial, so a multi-material
        /// mesh turns fully red.
        /// </summary>
        private Material[] _redMaterialsBuffer = Array.Empty<Material>();
        [SerializeField] private Material redMaterial;
        [SerializeField] private LayerMask additionalSurface;
        [SerializeField] private LayerMask wallSurface;
        [SerializeField] private LayerMask wallsColliders;
        private LayerMask _objectCollisionMask;
        private LayerMask _currentObjectMask;
        /// <summary>
        /// Static so other systems can read whether something is being held without a reference to
        /// this component.
        /// </summary>
        public static bool isHoveringObject;
        private CollisionChecker _collisionChecker;

        private bool _canPlaceObject = true;

        /// <summary>
        /// Static switch read in TryPlaceObject; while true, clicks never place anything.
        /// </summary>
        public static bool placingBlocked;

        /// <summary>
        /// Every placed or loaded furniture object; removal paths must take objects out here as
        /// well as destroying them, because RemoveAllFurniture and RemoveConflictObjects iterate
        /// this list.
        /// </summary>
        public List<GameObject> SpawnedFurniture { get; } = new List<GameObject>();

        [SerializeField] private LayerMask floorMask;
        public LayerMask noFurnitureMask;
        /// <summary>
        /// Raycast mask used instead of the item's own surfaces when
        /// GlobalPlacingRules.GlobalFreePlacement is on.
        /// </summary>
        public LayerMask freePlacementMask;
        private const string WALL_SURFACE_LAYER = "WallSurface";
        private const string CEILING_LAYER = "Ceiling";
        /// <summary>
        /// Wall normal last used to orient the hovering object; negativeInfinity is a sentinel that
        /// never equals a real forward vector, forcing the next wall hit to re-orient.
        /// </summary>
        private Vector3 _previousForward = Vector3.negativeInfinity;

        /// <summary>
        /// Local pose captured when an object starts hovering, so a cancelled move of an already
        /// placed object can be handed to DeleteCommand with its original pose.
        /// </summary>
        private Vector3 _hoveringObjectStartPosition;
        private Vector3 _hoveringObjectStartRotation;

        private FurniturePiece _currentPiece;
        /// <summary>
        /// Reused buffer filled in SetNewParent before each AddSource call.
        /// </summary>
        private ConstraintSource _constraintSource;

        /// <summary>
        /// Cleared while an object hovers and set back only after placement or removal completes.
        /// </summary>
        public static bool canSelectObject = true;

        private bool CanPlaceObject
        {
            get => _canPlaceObject;
            // Changes only on a real transition and only while an object hovers; with no hovering
            // object the backing field keeps its old value, which SetHoveringObject then uses for
            // the first material choice.
            set
            {
                if (value == _canPlaceObject || _hoveringObject == null) return;
                _canPlaceObject = value;
                // Both arrays must already be built for the current renderer, which
                // SetHoveringObject does before anything toggles this property.
                _objectRenderer.materials = _canPlaceObject ? _objectMaterials : _redMaterialsBuffer;
            }
        }

        /// <summary>
        /// Shader property ID cached once so SetColor avoids a string lookup per material.
        /// </summary>
        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

        #endregion

        #region initialization

        private void Awake()
        {
            // Every subscription here has a matching unsubscription in OnDestroy; adding one
            // without the other leaves static events pointing at a destroyed component.
            WallsCollidersCreation.OnWallsCollidersGenerated += RemoveConflictObjects;
            WallsPainting.OnWallCustomizationPressed += RemoveCurrentHoveringObject;
            FloorPainting.OnFloorCustomizationPressed += RemoveCurrentHoveringObject;
            GameManager.OnGameStateChanged += RemoveCurrentHoveringObjectOnStateChanged;
            BlueprintUI.OnDeleteAllPressed += RemoveAllFurniture;
            BlueprintUI.OnDeleteFurniturePressed += RemoveAllFurniture;
            SaveManager.OnSaveSlotChanged += RemoveAllFurniture;

            instance = this;
        }

        /// <summary>
        /// Destroys every tracked object and empties the list; a hovering object not yet in
        /// SpawnedFurniture is left alone.
        /// </summary>
        private void RemoveAllFurniture()
        {
            foreach (var obj in SpawnedFurniture)
            {
                Destroy(obj);
            }

            SpawnedFurniture.Clear();
        }

        #endregion

        #region main

        /// <summary>
        /// Runs in a fixed order each frame: position from the ray first, then rotation, then the
        /// click check, then Escape, so a click places the object at the pose computed this frame.
        /// </summary>
        private void LateUpdate()
        {
            if (GameManager.CurrentState != GameState.Placing) return;
            if (_hoveringObject == null) return;
            MoveObject();
            RotateObject();
            TryPlaceObject();
            TryRemoveObject();

            // B toggles collision for the held piece; isColliding is cleared so a stale overlap
            // from before the toggle does not keep the object red.
            if (Input.GetKeyDown(KeyCode.B) && _hoveringObject != null)
            {
                _currentPiece.collisionActive = !_currentPiece.collisionActive;
                _collisionChecker.isColliding = false;
            }
        }

        /// <summary>
        /// Restoring the sentinel makes the next wall hit re-orient the object even if it is the
        /// same wall as before.
        /// </summary>
        public void ResetPreviousRotation()
        {
            _previousForward = Vector3.negativeInfinity;
        }

        /// <summary>
        /// While the scale tool is active the object stays put and only its legality is refreshed
        /// from the collision checker.
        /// </summary>
        private void MoveObject()
        {
            var mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (ScaleToolManager.instance.objectScaling)
            {
                CanPlaceObject = !_collisionChecker.isColliding;
                return;
            }

            var placingMask = GlobalPlacingRules.GlobalFreePlacement
                ? freePlacementMask
                : _currentObjectMask;
            // Ceiling-placeable items ignore free placement and keep their own surfaces, so they
            // still only follow ceiling-type hits.
            if (_currentObjectMask.HasLayer(LayerMask.NameToLayer(CEILING_LAYER)))
            {
                placingMask = _currentObjectMask;
            }

            // The ray length is int.MaxValue converted to float, effectively unlimited.
            if (Physics.Raycast(mouseRay, out var hit, int.MaxValue, placingMask))
            {
                if (hit.collider == null) return;
                if (hit.collider.gameObject == null) return;
                if (_currentPiece == null) return;

                CanPlaceObject = !_collisionChecker.isColliding;
                _hoveringObject.transform.position = hit.point;

                // The hovering layer is updated only while placement is legal, so a colliding
                // position does not overwrite the last valid surface that PlayTween and
                // RotateObject read.
                if (CanPlaceObject)
                    _currentPiece.CurrentHoveringLayer = hit.collider.gameObject.layer;

                // For wall items over a wall, the object faces opposite the wall collider's
                // forward. It re-orients only when that forward changes, so scroll rotation
                // applied with RotateWallObject is not overwritten every frame on the same wall.
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer(WALL_SURFACE_LAYER) &&
                    _currentObjectMask.HasLayer(LayerMask.NameToLayer(WALL_SURFACE_LAYER)))
                {
                    var currentRayForward = hit.collider.transform.forward;
                    if (_previousForward != currentRayForward)
                    {
                        _previousForward = currentRayForward;
                        _hoveringObject.transform.forward = -currentRayForward;
                        _currentPiece.lastForward = currentRayForward;
                    }
                }
            }
            else if (Physics.Raycast(mouseRay, out hit, int.MaxValue, noFurnitureMask))
            {
                _hoveringObject.transform.position = hit.point;
                CanPlaceObject = false;
            }

            // At or above a y of 2.2, and when nothing in floorMask lies straight below, legality
            // collapses to the free placement flag: allowed only with free placement on.
            if (_hoveringObject.transform.position.y >= 2.2f)
                CanPlaceObject = GlobalPlacingRules.GlobalFreePlacement;

            if (!Physics.Raycast(_hoveringObject.transform.position, Vector3.down, float.MaxValue, floorMask))
                CanPlaceObject = GlobalPlacingRules.GlobalFreePlacement;
        }

        /// <summary>
        /// Scroll delta times the step gives the angle, e.g. one notch is 45 degrees normally and 2
        /// degrees with Left Shift held.
        /// </summary>
        private void RotateObject()
        {
            if (ScaleToolManager.instance.objectScaling)
                return;
            if (Input.mouseScrollDelta.y == 0) return;

            var preciseRotation = Input.GetKey(KeyCode.LeftShift);
            var rotationBuffer = preciseRotation
                ? Input.mouseScrollDelta.y * PRECISE_ROTATION_STEP
                : Input.mouseScrollDelta.y * SNAP_ROTATION_AMOUNT;

            // Items allowed on both wall and additional surfaces turn like wall items only while
            // the last valid layer is the wall layer; items allowed on walls but not additional
            // surfaces always turn like wall items; everything else turns around the vertical
            // axis.
            if ((_currentObjectMask == (_currentObjectMask | wallSurface) &&
                 _currentObjectMask == (_currentObjectMask | additionalSurface) && _currentPiece != null
                    ? _currentPiece.CurrentHoveringLayer == LayerMask.NameToLayer(WALL_SURFACE_LAYER)
                    : _currentObjectMask == (_currentObjectMask | wallSurface) &&
                      _currentObjectMask != (_currentObjectMask | additionalSurface)))
                RotateWallObject(preciseRotation, rotationBuffer);
            else
                RotateNormalObject(preciseRotation, rotationBuffer);
        }

        /// <summary>
        /// Snaps yaw to 45 degree steps measured from defaultParent's yaw. With parent yaw 10,
        /// current yaw 30 and delta 45: (30 + 45 - 10) / 45 = 1.44, rounds to 1, giving 45 + 10 =
        /// 55 degrees. Pitch and roll are reset to zero either way.
        /// </summary>
        private void RotateNormalObject(bool preciseRotation, float delta)
        {
            var eulerRotation = _hoveringObject.transform.rotation.eulerAngles;
            var yRotation = 0f;

            if (preciseRotation)
            {
                yRotation = eulerRotation.y + delta;
            }
            else
            {
                yRotation = Mathf.Round((eulerRotation.y + delta - defaultParent.transform.eulerAngles.y) / SNAP_ROTATION_AMOUNT) *
                            SNAP_ROTATION_AMOUNT + defaultParent.transform.eulerAngles.y;
            }

            _hoveringObject.transform.rotation = Quaternion.Euler(0, yRotation, 0);
        }

        /// <summary>
        /// Turns around the world X axis by the raw delta; the precise flag only affects the size
        /// of the delta computed by the caller.
        /// </summary>
        private void RotateWallObject(bool preciseRotation, float delta)
        {
            _hoveringObject.transform.Rotate(Vector3.right, delta, Space.World);
        }

        /// <summary>
        /// Clicks over UI elements are ignored so pressing a button does not also place the held
        /// object.
        /// </summary>
        private void TryPlaceObject()
        {
            if (!Input.GetMouseButtonDown(0)) return;

            if (EventSystem.current.IsPointerOverGameObject()) return;

            if (placingBlocked || !CanPlaceObject) return;
            // Placed directly only when the scale tool is active and no command exists; with a
            // command, the current local pose becomes the command's end pose and the command runs
            // through CommandInvoker. With neither, the click does nothing.
            if (_placingCommand == null && ScaleToolManager.instance.objectScaling)
            {
                PlaceObject();
                return;
            }

            if (_placingCommand != null)
            {
                _placingCommand.EndPosition = _hoveringObject.transform.localPosition;
                _placingCommand.EndRotationEuler = _hoveringObject.transform.localEulerAngles;
                CommandInvoker.ExecuteCommand(_placingCommand, true);
            }
        }

        /// <summary>
        /// Converts the hovering object back into solid furniture: hover-only components are
        /// removed and its collider becomes a non-trigger again, with the mesh collider set back to
        /// non-convex.
        /// </summary>
        private async void PlaceObject()
        {
            _hoveringObject.GetComponent<FurniturePiece>().isHovering = false;
            Destroy(_hoveringObject.GetComponent<Rigidbody>());
            Destroy(_hoveringObject.GetComponent<CollisionChecker>());

            if (_meshCollider != null)
            {
                _meshCollider.enabled = true;
                _meshCollider.isTrigger = false;
                _meshCollider.convex = false;
            }
            else
            {
                var boxCollider = _hoveringObject.GetComponent<BoxCollider>();
                boxCollider.enabled = true;
                boxCollider.isTrigger = false;
            }

            // Checked first because objects moved after placement are already tracked.
            if (!SpawnedFurniture.Contains(_hoveringObject))
                SpawnedFurniture.Add(_hoveringObject);

            // A small sphere at the object's pivot finds additional surfaces (furniture tops) that
            // it was dropped onto.
            var overlapHitBuffer =
                Physics.OverlapSphere(_hoveringObject.transform.position, OVERLAP_CIRCLE_RADIUS, additionalSurface);

            if (overlapHitBuffer.Length > 0)
            {
                // Only items allowed on additional surfaces, or any item under free placement,
                // become children. The first hit whose parent is not on layer 19 is used, or the
                // single hit if there is just one.
                if (_currentObjectMask == (_currentObjectMask | additionalSurface) ||
                    GlobalPlacingRules.GlobalFreePlacement)
                {
                    foreach (var hit in overlapHitBuffer)
                    {
                        if (hit.transform.parent.gameObject.layer != 19 || overlapHitBuffer.Length == 1)
                        {
                            PlayTweenWithReParent(_hoveringObject, hit.transform
                                .parent);
                            break;
                        }
                    }
                }
                else
                {
                    PlayTween(_hoveringObject, _objectRenderer);
                }
            }
            else
            {
                PlayTween(_hoveringObject, _objectRenderer);
            }

            // Children hidden during hovering are shown again, then hover state is cleared;
            // selection is re-enabled only after yielding, so it happens after this call has
            // returned.
            _currentPiece.SetChildrenActive(true);
            ResetObject();
            await Task.Yield();
            canSelectObject = true;
            OnObjectPlaced?.Invoke();
        }

        /// <summary>
        /// Instantiates the addressable prefab with identity rotation under defaultParent; if
        /// loading fails the handler returns early, so neither the object nor
        /// OnFurnitureElementLoaded appears.
        /// </summary>
        public void LoadObjectAsync(string type, Vector3 pos, float rotation, Vector3 scale, Vector2 wallRotation,
            List<Color> materialColors, int animIndex, string imagePath, bool activeState, bool collisionState,
            bool fetchedLightUpdate, bool mirrorState)
        {
            Storage.GetObjectPrefab(type).InstantiateAsync(pos, Quaternion.Euler(Vector3.zero), defaultParent).Completed += asyncOperationHandle =>
            {
                if (asyncOperationHandle.Status != AsyncOperationStatus.Succeeded) return;
                PlaceObjectFromSave(asyncOperationHandle.Result, type, pos, rotation, scale, wallRotation,
                    materialColors, animIndex, imagePath, activeState, collisionState, fetchedLightUpdate, mirrorState);
                OnFurnitureElementLoaded?.Invoke();
            };
        }

        /// <summary>
        /// Synchronous variant that clones an object already in memory and activates the clone
        /// before applying the saved state.
        /// </summary>
        public void LoadObject(GameObject obj, string type, Vector3 pos, float rotation, Vector3 scale,
            Vector2 wallRotation, List<Color> materialColors, int animIndex, string imagePath, bool activeState,
            bool collisionState, bool fetchedLightUpdate, bool mirrorState)
        {
            var buffer = Instantiate(obj, pos, Quaternion.Euler(Vector3.zero), defaultParent);
            buffer.SetActive(true);

            PlaceObjectFromSave(buffer, type, pos, rotation, scale, wallRotation, materialColors, animIndex,
                imagePath, activeState, collisionState, fetchedLightUpdate, mirrorState);
            OnFurnitureElementLoaded?.Invoke();
        }

        /// <summary>
        /// Rebuilds one saved item. Note it overwrites _currentPiece and _currentObjectMask, which
        /// the hovering logic also uses.
        /// </summary>
        private void PlaceObjectFromSave(GameObject obj, string type, Vector3 pos, float rotation, Vector3 scale,
            Vector2 wallRotation, List<Color> materialColors, int animIndex, string imagePath, bool activeState,
            bool collisionState, bool fetchedLightUpdate, bool mirrorState)
        {
            obj.SetActive(true);
            var rend = obj.GetComponent<Renderer>();
            var mats = rend.materials;

            // Saved colors are applied only when their count matches the renderer's material
            // count; otherwise the prefab's colors are kept.
            if (rend.materials.Length == materialColors.Count)
            {
                for (var i = 0; i < mats.Length; i++)
                {
                    mats[i].color = materialColors[i];
                    if (mats[i].IsKeywordEnabled("_EMISSION"))
                    {
                        // Emissive materials glow with the saved color times three on every
                        // channel, e.g. (0.2, 0.5, 1) becomes (0.6, 1.5, 3).
                        mats[i].SetColor(EmissionColor, (materialColors[i]) * 3);
                    }
                }

                rend.materials = mats;
            }

            if (!obj.TryGetComponent(out FurniturePiece piece))
            {
                piece = obj.AddComponent<FurniturePiece>();
            }

            _currentPiece = piece;
            piece.type = type;
            piece.isLoaded = true;
            piece.collisionActive = collisionState;
            SpawnedFurniture.Add(obj);
            _currentObjectMask = Storage.GetObjectPlaceableSurfaces(type);
            // Saved wallRotation supplies the X and Z angles while rotation supplies yaw, in
            // defaultParent's space.
            obj.transform.localRotation = Quaternion.Euler(wallRotation.x, rotation, wallRotation.y);
            obj.transform.localScale = scale;

            var overlapHitBuffer =
                Physics.OverlapSphere(obj.transform.position, OVERLAP_CIRCLE_RADIUS, additionalSurface);

            // Unlike PlaceObject, there is no single-hit exception: an overlap whose parent is on
            // layer 19 is never used as a parent here, and no tween runs.
            if (overlapHitBuffer.Length > 0)
            {
                foreach (var hit in overlapHitBuffer)
                {
                    if (hit.transform.parent.gameObject.layer != 19)
                    {
                        SetNewParent(obj, hit.transform.parent, pos);
                        break;
                    }
                }
            }

            var objCollider = obj.GetComponent<Collider>();
            objCollider.enabled = true;

            if (obj.TryGetComponent(out PetsAnimationController petsAnimationController))
            {
                petsAnimationController.PlayAnim(animIndex);
            }

            if (obj.TryGetComponent(out CustomImageUpload customImage))
            {
                customImage.SetImage(imagePath, true);
            }

            // An always-on emission light loaded without a fetched light update is marked as not
            // loaded.
            if (obj.TryGetComponent(out EmissionLightWithSwitchAlwaysOn emissionAlwaysOn) && !fetchedLightUpdate)
                piece.isLoaded = false;

            // The switch is toggled only when its state differs from the saved one, then the
            // renderer takes the piece's materials to match the new state.
            if (obj.TryGetComponent(out ISwitchable switchable) && switchable.ActiveState != activeState)
            {
                switchable.SwitchActiveState();
                rend.materials = piece.materials;
            }

            if (mirrorState)
            {
                piece.MirrorObject();
            }

            // Runs last so the piece sees its final parent, rotation, scale and switch state.
            piece.OnObjectPlaced();
        }

        /// <summary>
        /// Removes everything attached below obj and untracks obj itself; obj is not destroyed
        /// here. The removal sound plays only if obj is still active.
        /// </summary>
        public void RemovePlacedObject(GameObject obj)
        {
            _visited.Clear();
            RemoveChildObjects(obj);
            SpawnedFurniture.Remove(obj);
            if (obj.activeSelf)
            {
                AudioManager.instance.PlaySound(AudioClipType.Removing);
            }
        }

        private void TryRemoveObject()
        {
            if (!Input.GetKeyDown(KeyCode.Escape) || ScaleToolManager.instance.objectScaling) return;

            RemoveCurrentHoveringObject();
        }

        private void RemoveCurrentHoveringObjectOnStateChanged(GameState state)
        {
            if (state != GameState.Placing)
                RemoveCurrentHoveringObject();
        }

        public void RemoveCurrentHoveringObjectFromUI()
        {
            RemoveCurrentHoveringObject();
        }

        /// <summary>
        /// An already placed object that is being moved is deleted through a DeleteCommand carrying
        /// its pose from when it was picked up; a fresh object that was never placed is simply
        /// destroyed.
        /// </summary>
        private void RemoveCurrentHoveringObject()
        {
            if (_hoveringObject == null) return;
            if (SpawnedFurniture.Contains(_hoveringObject))
            {
                var command = new DeleteCommand(_hoveringObject, _hoveringObjectStartPosition,
                    _hoveringObjectStartRotation);
                CommandInvoker.ExecuteCommand(command, true);
            }
            else
            {
                Destroy(_hoveringObject);
            }

            canSelectObject = true;
            ResetObject();
        }

        /// <summary>
        /// Guards the recursive walk in RemoveChildObjects against visiting the same object twice;
        /// cleared at the start of each RemovePlacedObject.
        /// </summary>
        private readonly HashSet<GameObject> _visited = new();

        /// <summary>
        /// Depth first: each tracked child's own children are removed before the child is untracked
        /// and destroyed. Children no longer in SpawnedFurniture are skipped.
        /// </summary>
        private void RemoveChildObjects(GameObject obj)
        {
            if (_visited.Contains(obj)) return;
            _visited.Add(obj);

            foreach (var child in obj.GetComponent<FurniturePiece>().childObjects.Where(child =>
                         SpawnedFurniture.Contains(child)))
            {
                if (child.TryGetComponent(out FurniturePiece placingComponent))
                    RemoveChildObjects(child);
                SpawnedFurniture.Remove(child);
                Destroy(child);
            }
        }

        /// <summary>
        /// Fires OnHoveringObjectRemoved before clearing hover state. _currentPiece,
        /// _collisionChecker and the cached materials are left as they were.
        /// </summary>
        public void ResetObject()
        {
            OnHoveringObjectRemoved?.Invoke();
            _hoveringObject = null;
            isHoveringObject = false;
            _placingCommand = null;
        }

        /// <summary>
        /// The current hovering object is discarded unless the scale tool is active with a
        /// placeable object.
        /// </summary>
        public async void SetHoveringObjectFromButton(string type)
        {
            if (!ScaleToolManager.instance.objectScaling || !CanPlaceObject)
                RemoveCurrentHoveringObject();
            isHoveringObject = false;
            var prefab = Storage.GetObjectDefaultPrefab(type);
            var rotation = Storage.GetObjectDefaultRotation(type);
            // The default yaw is snapped to 90 degree steps relative to defaultParent, e.g. parent
            // 30 and default 100: (100 - 30) / 90 = 0.78, rounds to 1, giving 90 + 30 = 120.
            var targetYRotation = Mathf.Round((rotation.y - defaultParent.transform.eulerAngles.y) / 90f) *
                                  90f + defaultParent.transform.eulerAngles.y;
            rotation.y = targetYRotation;

            GameObject objToMove;
            if (prefab != null) //addressables is slow, so this is needed to not stress out the user
            {
                // Spawned at 1000 on every axis; MoveObject moves it to the ray hit on the next
                // frame it runs.
                objToMove = Instantiate(prefab, Vector3.one * SPAWNED_OBJECT_OFFSET, Quaternion.Euler(rotation),
                    defaultParent);
            }
            else
            {
                objToMove = await Storage.GetObjectPrefab(type).InstantiateAsync(Vector3.one * SPAWNED_OBJECT_OFFSET,
                    Quaternion.Euler(rotation),
                    defaultParent).Task;
            }

            CreatePlacingCommand(objToMove, true);
            SetHoveringObject(objToMove, type);
        }

        /// <summary>
        /// A new command per pick-up; isNewlyCreated distinguishes a fresh object from one lifted
        /// from the room.
        /// </summary>
        public void CreatePlacingCommand(GameObject objToMove, bool isNewlyCreated)
        {
            _placingCommand = new PlacingCommand(objToMove, isNewlyCreated);
        }

        /// <summary>
        /// Turns an object into the hovering object. The start pose is captured before any change
        /// so it can be restored through DeleteCommand.
        /// </summary>
        public void SetHoveringObject(GameObject objToMove, string type)
        {
            objToMove.SetActive(true);
            _hoveringObject = objToMove;
            _hoveringObjectStartPosition = _hoveringObject.transform.localPosition;
            _hoveringObjectStartRotation = _hoveringObject.transform.localEulerAngles;
            // An object lifted off another piece is detached: it is removed from the parent's
            // childObjects (via constraint source 0) and the constraint is destroyed so it can
            // follow the mouse freely.
            if (_hoveringObject.TryGetComponent<ParentConstraint>(out var constraint))
            {
                constraint.GetSource(0).sourceTransform.GetComponent<FurniturePiece>().childObjects.Remove(objToMove);
                Destroy(constraint);
            }

            if (!_hoveringObject.TryGetComponent(out FurniturePiece piece))
                piece = _hoveringObject.AddComponent<FurniturePiece>();

            _currentPiece = piece;
            piece.type = type;
            piece.isHovering = true;
            // Starting from the piece's last wall normal avoids re-orienting it on the first frame
            // if it is still over the same wall.
            _previousForward = _currentPiece.lastForward;
            objToMove.transform.SetParent(defaultParent);
            _currentObjectMask = Storage.GetObjectPlaceableSurfaces(type);
            _objectCollisionMask = Storage.GetObjectCollideSurface(type);
            _objectRenderer = _hoveringObject.GetComponent<Renderer>();
            _meshCollider = _hoveringObject.GetComponent<MeshCollider>();
            _collisionChecker = !_hoveringObject.TryGetComponent(out CollisionChecker checker)
                ? _hoveringObject.AddComponent<CollisionChecker>()
                : checker;

            _collisionChecker.piece = piece;
            _collisionChecker.collisionLayerMask = Storage.GetObjectCollideSurface(type);

            // A kinematic rigidbody without gravity lets the trigger collider report overlaps to
            // CollisionChecker without physics moving the object.
            if (!_hoveringObject.TryGetComponent(out Rigidbody body))
                body = _hoveringObject.AddComponent<Rigidbody>();

            body.useGravity = false;
            body.isKinematic = true;

            if (_meshCollider != null)
            {
                // Unity only allows trigger mesh colliders when they are convex, so convex is set
                // together with isTrigger.
                _meshCollider.convex = true;
                _meshCollider.isTrigger = true;
            }
            else
            {
                var boxCollider = _hoveringObject.GetComponent<BoxCollider>();
                boxCollider.isTrigger = true;
            }

            // Attached children are hidden while their parent is carried and shown again in
            // PlaceObject.
            _currentPiece.SetChildrenActive(false);

            // Materials are copied element by element into a fresh array so the cache is not
            // shared with the renderer's own array.
            _objectMaterials = new Material[_objectRenderer.materials.Length];
            for (int i = 0; i < _objectMaterials.Length; i++)
            {
                _objectMaterials[i] = _objectRenderer.materials[i];
            }

            _redMaterialsBuffer = new Material[_objectMaterials.Length];
            for (int i = 0; i < _redMaterialsBuffer.Length; i++)
            {
                _redMaterialsBuffer[i] = redMaterial;
            }

            _objectRenderer.materials = _canPlaceObject ? _objectMaterials : _redMaterialsBuffer;

            // Selection is blocked until PlaceObject or RemoveCurrentHoveringObject releases it.
            isHoveringObject = true;
            canSelectObject = false;
            OnNewObjectSet?.Invoke();
        }

        /// <summary>
        /// Used to replay a placement: the object goes through full hover setup, is posed at the
        /// given local position and rotation, and is placed immediately without waiting for a
        /// click.
        /// </summary>
        public void PlaceObjectFromCommand(GameObject objToTween, Vector3 position, Vector3 eulerRotation)
        {
            SetHoveringObject(objToTween, objToTween.GetComponent<FurniturePiece>().type);
            objToTween.transform.SetLocalPositionAndRotation(position, Quaternion.Euler(eulerRotation));
            PlaceObject();
        }

        /// <summary>
        /// Lifts the object slightly, then tweens it back to the captured start over TWEEN_TIME,
        /// giving a drop effect. Room rotation is blocked until the tween completes.
        /// </summary>
        private void PlayTween(GameObject obj, Renderer rend)
        {
            var start = obj.transform.position;
            var objectSize = rend.bounds.size;
            RoomRotation.instance.canRotate = false;

            // Wall items are offset along their own right axis, away from the wall in their
            // orientation, except objects containing a Window, which stay in place.
            if (_currentPiece.CurrentHoveringLayer == LayerMask.NameToLayer(WALL_SURFACE_LAYER) &&
                _currentObjectMask.HasLayer(LayerMask.NameToLayer(WALL_SURFACE_LAYER)))
            {
                if (obj.GetComponentInChildren<Window>() == null)
                    obj.transform.position += obj.transform.right * TWEEN_Y_OFFSET;
            }
            else
            {
                obj.transform.position += Vector3.up * TWEEN_Y_OFFSET;
            }

            // The completion handler reports the renderer's world bounds size and the final
            // position, then tells the piece it was placed.
            obj.transform.DOMove(start, TWEEN_TIME).SetEase(Ease.InCirc).OnComplete(() =>
            {
                RoomRotation.instance.canRotate = true;
                AudioManager.instance.PlaySound(AudioClipType.Placing);
                OnObjectTweenFinished?.Invoke(objectSize, start);
                obj.GetComponent<FurniturePiece>().OnObjectPlaced();
            });
        }

        /// <summary>
        /// Same drop effect as PlayTween but without the Window exception. The parent constraint is
        /// added only after the tween ends, so the offset is computed from the final position
        /// rather than the lifted one.
        /// </summary>
        private void PlayTweenWithReParent(GameObject tweenObject, Transform parent)
        {
            var start = _hoveringObject.transform.position;
            var objectSize = _objectRenderer.bounds.size;
            RoomRotation.instance.canRotate = false;

            if (_currentPiece.CurrentHoveringLayer == LayerMask.NameToLayer(WALL_SURFACE_LAYER) &&
                _currentObjectMask.HasLayer(LayerMask.NameToLayer(WALL_SURFACE_LAYER)))
            {
                _hoveringObject.transform.position += _hoveringObject.transform.right * TWEEN_Y_OFFSET;
            }
            else
            {
                _hoveringObject.transform.position += Vector3.up * TWEEN_Y_OFFSET;
            }

            tweenObject.transform.DOMove(start, TWEEN_TIME).SetEase(Ease.InExpo).OnComplete(() =>
            {
                RoomRotation.instance.canRotate = true;
                SetNewParent(tweenObject, parent, start);
                AudioManager.instance.PlaySound(AudioClipType.Placing);
                OnObjectTweenFinished?.Invoke(objectSize, start);
                tweenObject.GetComponent<FurniturePiece>().OnObjectPlaced();
            });
        }

        /// <summary>
        /// Binds child to parent with a single-source ParentConstraint whose offsets keep the child
        /// exactly where it is now, then registers it in the parent's childObjects.
        /// </summary>
        private void SetNewParent(GameObject child, Transform parent, Vector3 startPos)
        {
            if (child.gameObject == parent.gameObject) return;

            if (_currentPiece != null)
                _currentPiece.CurrentHoveringLayer = parent.gameObject.layer;

            var constraint = child.AddComponent<ParentConstraint>();

            _constraintSource.sourceTransform = parent;
            _constraintSource.weight = 1;
            constraint.AddSource(_constraintSource);

            constraint.constraintActive = true;
            constraint.translationAtRest = Vector3.zero;
            constraint.rotationAtRest = Vector3.zero;
            var childOriginalEuler = child.transform.eulerAngles;
            var parentOriginalEuler = parent.eulerAngles;
            // World-space offset from parent to child, converted below into the parent's frame.
            var positionDifference = startPos - parent.position;

            var mask = Storage.GetObjectPlaceableSurfaces(parent.GetComponent<FurniturePiece>().type);
            var isWallSurface = mask == (mask | wallSurface);
            // Parents not placeable on walls are only yawed, so undoing their yaw alone is enough;
            // wall-placeable parents may be pitched or rolled, so the full inverse rotation is
            // used.
            if (!isWallSurface)
            {
                positionDifference = RotateVector(positionDifference, -parent.eulerAngles.y);
            }
            else
            {
                var inverseRotation = Quaternion.Inverse(parent.rotation);
                positionDifference = inverseRotation * positionDifference;
            }

            constraint.SetTranslationOffset(0, positionDifference);
            var piece = child.GetComponent<FurniturePiece>();
            piece.constraint = constraint;
            var parentScale = parent.localScale;
            // Offset stored relative to the parent's scale ratio, e.g. a parent with localScale.x
            // 200 gives a ratio of 2, so an x offset of 0.5 is stored as 0.25. X and Z use
            // absolute scale (covering mirrored parents); Y does not.
            piece.parentOffset = new Vector3(
                positionDifference.x / (Math.Abs(parentScale.x) / BASE_OBJECT_SCALE),
                positionDifference.y / (parentScale.y / BASE_OBJECT_SCALE),
                positionDifference.z / (Math.Abs(parentScale.z) / BASE_OBJECT_SCALE)
            );

            // Girişler
            var parentWorldRotation = parent.transform.rotation;
            var childWorldRotation = child.transform.rotation;

            // Bağıl rotasyon
            var localRotation = Quaternion.Inverse(parentWorldRotation) * childWorldRotation;

            // Yaw-only parents get a yaw difference as the rotation offset; wall-placeable parents
            // get the full relative rotation computed above.
            if (!isWallSurface)
            {
                constraint.SetRotationOffset(0,
                    new Vector3(0, childOriginalEuler.y - parentOriginalEuler.y));
            }
            else
            {
                constraint.SetRotationOffset(0, localRotation.eulerAngles);
            }


            parent.GetComponent<FurniturePiece>().childObjects.Add(child);
        }

        /// <summary>
        /// Rotates a vector about the Y axis using a standard Y-axis rotation matrix, the same
        /// result as Quaternion.Euler(0, angle, 0) times the vector. Example: (1, 0, 0) at 90
        /// degrees gives (0, 0, -1).
        /// </summary>
        private static Vector3 RotateVector(Vector3 vector, float angle)
        {
            // Convert the angle to radians
            var radian = angle * Mathf.Deg2Rad;

            // Compute sine and cosine of the angle
            var cos = Mathf.Cos(radian);
            var sin = Mathf.Sin(radian);

            // Create the rotation matrix for the y-axis
            var rotationMatrix = new Matrix4x4();

            rotationMatrix.SetRow(0, new Vector4(cos, 0, sin, 0));
            rotationMatrix.SetRow(1, new Vector4(0, 1, 0, 0));
            rotationMatrix.SetRow(2, new Vector4(-sin, 0, cos, 0));
            rotationMatrix.SetRow(3, new Vector4(0, 0, 0, 1));

            // Apply the rotation to the vector
            var rotatedVector = rotationMatrix * new Vector4(vector.x, vector.y, vector.z, 1);

            // Convert back to a Vector3 (ignore the w component)
            return new Vector3(rotatedVector.x, rotatedVector.y, rotatedVector.z);
        }

        /// <summary>
        /// After wall colliders are rebuilt, removes furniture that no longer fits the room; does
        /// nothing until a save has been loaded.
        /// </summary>
        private async void RemoveConflictObjects()
        {
            if (!SaveManager.GameLoaded)
                return;

            // The room's 2D min and max points map to X and Z; height spans from 0 up to
            // BASE_OBJECT_SCALE.
            var roomBounds = new Bounds
            {
                min = new Vector3(RoomCreationManager.instance.roomMinPoint.x, 0,
                    RoomCreationManager.instance.roomMinPoint.y),
                max = new Vector3(RoomCreationManager.instance.roomMaxPoint.x, BASE_OBJECT_SCALE,
                    RoomCreationManager.instance.roomMaxPoint.y)
            };

            // Short delay before reading collider bounds.
            await Task.Delay(10);

            for (var i = 0; i < SpawnedFurniture.Count; i++)
            {
                var obj = SpawnedFurniture[i];

                if (obj == null)
                    continue;

                var objBounds = obj.GetComponent<Collider>().bounds;
                // An object is kept when its four bottom corners, bounds center and pivot all lie
                // inside the room.
                if (roomBounds.Contains(new Vector3(objBounds.min.x, objBounds.min.y, objBounds.min.z)) &&
                    roomBounds.Contains(new Vector3(objBounds.min.x, objBounds.min.y, objBounds.max.z)) &&
                    roomBounds.Contains(new Vector3(objBounds.max.x, objBounds.min.y, objBounds.min.z)) &&
                    roomBounds.Contains(new Vector3(objBounds.max.x, objBounds.min.y, objBounds.max.z)) &&
                    roomBounds.Contains(objBounds.center) && roomBounds.Contains(obj.transform.position)) continue;

                // Objects with collision disabled, and every object while free placement or no
                // collision is on globally, are kept even when outside.
                if (!obj.GetComponent<FurniturePiece>().collisionActive ||
                    GlobalPlacingRules.GlobalFreePlacement || GlobalPlacingRules.GlobalNoCollision) continue;
                SpawnedFurniture.Remove(obj);
                // Stepping the index back after removal keeps the next element, which shifted into
                // this slot, from being skipped.
                i--;
                Destroy(obj);
            }
        }

        private void OnDestroy()
        {
            WallsCollidersCreation.OnWallsCollidersGenerated -= RemoveConflictObjects;
            WallsPainting.OnWallCustomizationPressed -= RemoveCurrentHoveringObject;
            FloorPainting.OnFloorCustomizationPressed -= RemoveCurrentHoveringObject;
            GameManager.OnGameStateChanged -= RemoveCurrentHoveringObjectOnStateChanged;
            BlueprintUI.OnDeleteAllPressed -= RemoveAllFurniture;
            BlueprintUI.OnDeleteFurniturePressed -= RemoveAllFurniture;
            SaveManager.OnSaveSlotChanged -= RemoveAllFurniture;
        }

        #endregion
    }
}
