using System;
using System.Collections;
using DG.Tweening;
using Furniture;
using RoomCreation.Walls;
using UnityEngine;

namespace RoomCreation
{
    /// <summary>
    /// A wrapper class to store window's variables and events
    /// to hide/show/move/etc for this specific window on the wall.
    /// </summary>
    public class Window : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.35f;
        
        [SerializeField]
        private LayerMask layerMask;
        [SerializeField]
        private MeshRenderer meshRenderer;
        [SerializeField]
        private GameObject windowBorder;
        [SerializeField]
        private bool alwaysShowOnInner;
        [SerializeField]
        private bool alwaysShowOnOuter;

        private BoxCollider _boxCollider;
        private BoxCollider _parentCollider;
        private FurniturePiece _furniturePiece;
        private BaseWall _parentBaseWall;

        public WindowType windowType;
        public Vector3 windowBounds;
        public Vector3 windowInitialOffset;
        public Vector3 windowOffset;
        public bool isHidden;
        public bool stop;

        public event Action<Window> OnWindowDestroyed;

        private void Awake()
        {
            _furniturePiece = GetComponentInParent<FurniturePiece>();
            _furniturePiece.OnPlaced += SetParentWallOnPlaced;
            // Static subscription. It is removed in OnDestroy so destroyed windows stop receiving
            // room events.
            RoomCreationManager.OnRoomGenerated += OnRoomGenerated;
        }

        private void OnRoomGenerated(Vector2 minPoint, Vector2 maxPoint, bool sameSize)
        {
            if (!gameObject.activeSelf) return;
            // Coroutines cannot start on an object inactive in the hierarchy, e.g. one under an
            // inactive parent.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            StartCoroutine(DelayedParentAssign());
        }

        private IEnumerator DelayedParentAssign()
        {
            // Defers the wall lookup until the end of the current frame.
            yield return new WaitForEndOfFrame();
            SetParentWallOnPlaced();
        }

        private void OnEnable()
        {
            _boxCollider = GetComponent<BoxCollider>();
            // _furniturePiece is assigned in Awake, which runs before OnEnable.
            _parentCollider = _furniturePiece.GetComponent<BoxCollider>();

            // For the OneWay, Door, LongDoor and DoubleDoor, the default values will be a 1x2 m => half on the cm will result in 50x100cm.
            if (_boxCollider != null)
            {
                windowBounds = _boxCollider.size / 2;
                // Collider centre converted from metres to centimetres, with z mapped onto x: a
                // centre z of 0.5 gives 50.
                windowOffset = new Vector3(_boxCollider.center.z * 100, _boxCollider.center.y * 100, 0);
            }
        }

        private void Update()
        {
            // While stop is set, windowOffset keeps its last value.
            if (stop) return;

            windowOffset = new Vector3(_boxCollider.center.z * 100, _boxCollider.center.y * 100, 0);

            // A local scale of 100 gives a factor of 1. The initial x offset is never scaled.
            Vector3 parentScale = transform.parent.localScale / 100;
            Vector3 initialOffset = new Vector3(
                windowInitialOffset.x,
                parentScale.y * windowInitialOffset.y,
                parentScale.z * windowInitialOffset.z);
            
            windowOffset = initialOffset + windowOffset;

            // Rotates the offset into the furniture piece's world orientation.
            windowOffset = Quaternion.Euler(
                _furniturePiece.transform.eulerAngles.x,
                _furniturePiece.transform.eulerAngles.y,
                _furniturePiece.transform.eulerAngles.z) * windowOffset;

        }

        /// <summary>
        /// Handles setting the parent wall reference, if it was placed in close
        /// vicinity to any of the room walls.
        /// </summary>
        private void SetParentWallOnPlaced()
        {
            Collider[] colliders = Physics.OverlapSphere(transform.position, 0.2f);

            foreach (Collider col in colliders)
            {
                // First choice is an active wall within 0.2 m of the window.
                if (col.TryGetComponent(out BaseWall wall) && wall.IsActive)
                {
                    SetParentWall(wall);
                    return;
                }
            }

            // Fallback: the wall closest to the first collider named WallCollider. The search
            // stops at that collider even if no wall is found.
            foreach (Collider col in colliders)
            {
                if (col.name == "WallCollider")
                {
                    BaseWall wall = RoomCreationManager.instance.GetClosestWall(col.transform.position);
                    if (wall != null)
                    {
                        SetParentWall(wall);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the parent wall reference.
        /// </summary>
        /// <param name="baseWall">The new parent wall.</param>
        private void SetParentWall(BaseWall baseWall)
        {
            if (baseWall == null) return;

            // Unsubscribes from the previous wall so that only one wall drives this window's
            // visibility.
            if (_parentBaseWall != null)
            {
                _parentBaseWall.OnWallActiveStateChanged -= ChangeActiveState;
            }
            _parentBaseWall = baseWall;
            _parentBaseWall.OnWallActiveStateChanged += ChangeActiveState;

            // Syncs visibility immediately to the new wall's current state.
            ChangeActiveState(baseWall.IsActive);

            if (TryGetComponent(out WindowEffectsController windowEffects))
            {
                windowEffects.SetHoveringWall(baseWall);
            }
        }

        /// <summary>
        /// Changes the visibility of the window, depending on the state of the wall window is attached to.
        /// </summary>
        /// <param name="activeState">The new active state of the wall.</param>
        private void ChangeActiveState(bool activeState)
        {
            if (!gameObject.activeSelf) return;

            if (!activeState)
            {
                // && binds tighter than ||. Windows on walls of any other type stay visible.
                if (_parentBaseWall.wallType == WallType.Inner && !alwaysShowOnInner || _parentBaseWall.wallType == WallType.Outer && !alwaysShowOnOuter)
                {
                    // Disable mesh renderer.
                    meshRenderer.enabled = false;
                    if (windowBorder != null)
                        windowBorder.SetActive(false);
                    isHidden = true;

                    // Disable box collider so that the player could not pickup window in hidden state.
                    _parentCollider.enabled = false;
                }
                return;
            }

            // An already visible window skips the re-show and the pop-in tween.
            if (meshRenderer == null || meshRenderer.enabled) return;
            
            if (windowBorder != null)
                windowBorder.SetActive(true);
            isHidden = false;

            _parentCollider.enabled = true;
            // Finishes any running scale tween so DelayedWindowsScale reads the final scale, not a
            // mid-tween value.
            transform.parent.DOComplete();

            meshRenderer.enabled = true;

            StartCoroutine(DelayedWindowsScale());
        }

        /// <summary>
        /// Runs the tween on the next frame so the door visuals won't get deformed.
        /// </summary>
        private IEnumerator DelayedWindowsScale()
        {
            yield return null;
            var scale = transform.parent.localScale;
            // Pops in from zero width and height while keeping the depth.
            transform.parent.localScale = new Vector3(0f, 0f, scale.z);
            transform.parent.DOScale(scale, TWEEN_TIME).SetEase(Ease.OutBack);
        }

        private void OnDestroy()
        {
            RoomCreationManager.OnRoomGenerated -= OnRoomGenerated;

            if (_parentBaseWall != null)
            {
                _parentBaseWall.OnWallActiveStateChanged -= ChangeActiveState;
            }

            _furniturePiece.OnPlaced -= SetParentWallOnPlaced;

            // Notify the wallWindow shader that it should stop updating the property of the given window.
            OnWindowDestroyed?.Invoke(this);
        }
    }
}
