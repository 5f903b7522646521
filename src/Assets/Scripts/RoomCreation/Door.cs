/*
 * Keeps a placed door tied to the wall it sits in and mirrors that wall's active state. When the
 * furniture piece is placed, or one frame after a room is generated, it probes a small sphere
 * around itself for a BaseWall. Failing that, it takes a collider named WallCollider and asks the
 * manager for the closest wall. It then subscribes to that wall's state changes. A deactivated
 * wall hides the door's renderer and collider unless the matching always-show flag is set, and a
 * reactivated wall shows it again with a scale-in tween.
 */
using System.Collections;
using DG.Tweening;
using Furniture;
using RoomCreation.Walls;
using UnityEngine;

namespace RoomCreation
{
    public class Door : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.35f;
        
        [SerializeField]
        private bool alwaysShowOnInner;

        [SerializeField]
        private bool alwaysShowOnOuter;
        
        private MeshRenderer _meshRenderer;

        private FurniturePiece _furniturePiece;
        
        private BaseWall _parentBaseWall;

        private Collider _parentCollider;

        #region MonoMethods

        private void Awake()
        {
            _meshRenderer = GetComponent<MeshRenderer>();
            _furniturePiece = GetComponent<FurniturePiece>();
            _furniturePiece.OnPlaced += SetParentWallOnPlaced;
            // The FurniturePiece sits on this same GameObject, so this is the door's own collider,
            // which is switched together with the renderer.
            _parentCollider = _furniturePiece.GetComponent<Collider>();
            RoomCreationManager.OnRoomGenerated += OnRoomGenerated;
        }

        private void OnRoomGenerated(Vector2 minPoint, Vector2 maxPoint, bool sameSize)
        {
            // Inactive doors ignore room generation and start no coroutine.
            if(!gameObject.activeSelf)
                return;
            
            StartCoroutine(DelayedParentAssign());
        }

        private IEnumerator DelayedParentAssign()
        {
            // Defers the wall search by one frame instead of running it inside the event call.
            yield return null;
            SetParentWallOnPlaced();
        }

        #endregion

        #region DoorState

        private void SetParentWallOnPlaced()
        {
            Collider[] neighbours = Physics.OverlapSphere(transform.position, 0.2f);

            foreach (var col in neighbours)
            {
                if (col.TryGetComponent(out BaseWall wall))
                {
                    SetParentWall(wall);
                    return;
                }
            }

            // Fallback pass, reached only when no collider within 0.2 units carries a BaseWall. It
            // stops at the first WallCollider even when the manager returns no wall.
            foreach (var col in neighbours)
            {
                if (col.name == "WallCollider")
                {
                    BaseWall wall = RoomCreationManager.instance.GetClosestWall(col.transform.position);

                    if(wall != null)
                        SetParentWall(wall);
                    return;
                }
            }
        }
        
        /// <summary>
        /// Sets the parent wall and follows its active state
        /// </summary>
        private void SetParentWall(BaseWall baseWall)
        {
            // Unsubscribing from the previous wall keeps one door from following two walls or
            // being subscribed twice to the same one.
            if (_parentBaseWall != null)
            {
                _parentBaseWall.OnWallActiveStateChanged -= ChangeActiveState;
            }
            
            _parentBaseWall = baseWall;
            _parentBaseWall.OnWallActiveStateChanged += ChangeActiveState;
            
            ChangeActiveState(baseWall.IsActive);
        }

        private void ChangeActiveState(bool activeState)
        {
            if(!gameObject.activeSelf)
                return;
            
            if (!activeState)
            {
                // && binds tighter than ||, so the door hides when an inner wall turns off without
                // alwaysShowOnInner, or an outer wall without alwaysShowOnOuter.
                if (_parentBaseWall.wallType == WallType.Inner && !alwaysShowOnInner || _parentBaseWall.wallType == WallType.Outer && !alwaysShowOnOuter)
                    SetDoorVisibility(false);
            }
            else
            {
                // An already visible door is left alone, so the pop-in plays only on a real change
                // from hidden to shown.
                if (_meshRenderer.enabled)
                    return;
                
                // Finishing any running tween first makes DelayedDoorScale read the final scale as
                // its target, not a half-grown one.
                transform.DOComplete();
                SetDoorVisibility(true);

                StartCoroutine(DelayedDoorScale());
            }
        }
        
        /// <summary>
        /// Turn off renderer so the door is placeable even when it's wall is turned off.
        /// Collider is also turned off so you couldn't pinch it and keep it floating.
        /// </summary>
        private void SetDoorVisibility(bool isVisible)
        {
            _meshRenderer.enabled = isVisible;
            _parentCollider.enabled = isVisible;
        }

        private IEnumerator DelayedDoorScale()
        {
            yield return null;
            var originalScale = transform.localScale;
            // Example: a scale of (1, 2, 0.1) restarts at (0, 0, 0.1) and grows back to (1, 2,
            // 0.1) over 0.35 s with OutBack overshoot.
            transform.localScale = new Vector3(0f, 0f, originalScale.z);
            transform.DOScale(originalScale, TWEEN_TIME).SetEase(Ease.OutBack);
        }

        #endregion

        private void OnDestroy()
        {
            if (_parentBaseWall != null)
            {
                // Without these removals, the wall and the static events would keep this handler
                // and call into a destroyed door.
                _parentBaseWall.OnWallActiveStateChanged -= ChangeActiveState;
            }
            _furniturePiece.OnPlaced -= SetParentWallOnPlaced;
            RoomCreationManager.OnRoomGenerated -= OnRoomGenerated;
        }
    }
}
