/*
 * Moves, zooms and tilts an orthographic Cinemachine camera rig over the generated room. Update
 * does nothing unless the rig is active, the game is loaded, no menu is open, LeftControl is up
 * and the state is not the start menu. Zoom is handled first; if the pointer is not over UI,
 * keyboard, edge and drag input each write _inputDir, which ApplyCameraMovement turns into motion
 * of this transform. Right-drag orbiting then changes the transposer's Z follow offset, C
 * recenters, and the position is clamped to the room bounds plus a margin. When a room is
 * generated, CalculateOrthoSize sets those bounds and the maximum zoom.
 */
using Cinemachine;
using Placing;
using RoomCreation;
using Saving;
using UnityEngine;
using UnityEngine.Serialization;
using Unity.VisualScripting;
using UnityEngine.EventSystems;
using UI.MainMenu;
using TwitterAPI;
using GeneralSystems;
using System;

namespace CameraSystems
{
    public class CameraControllerOrthographic : MonoBehaviour
    {
        [Header("Base Camera Settings")]
        [SerializeField] private float cameraSpeed = 5f;
        [SerializeField] private float zoomSpeed = 10f;
        [SerializeField] private float zoomStep = 0.15f;
        /// <summary>
        /// Lower clamp for _targetOrthoSize; maxZoom is the upper clamp and is replaced on room
        /// generation.
        /// </summary>
        [SerializeField] private float minZoom = 0.5f;

        [SerializeField] private float orbitSpeed = 3f;
        /// <summary>
        /// Multipliers used in drag pan, movement and orbit, changed through the public setters.
        /// </summary>
        private float _cameraSensitivityX = 1f;
        private float _cameraSensitivityY = 1f;
        
        private const float BASE_Y_POS = 1f;
        /// <summary>
        /// Fixed Y of the follow offset; orbiting changes only Z.
        /// </summary>
        private const float MIN_Y_FOLLOW_OFFSET = 5.8f;
        /// <summary>
        /// Z follow offset range: -0.01 keeps the camera almost straight above its target, -10
        /// places it furthest back.
        /// </summary>
        private const float MAX_Z_FOLLOW_OFFSET = -.01f;
        private const float MIN_Z_FOLLOW_OFFSET = -10f;
        /// <summary>
        /// Orbit frames whose horizontal "Mouse X" axis exceeds this are ignored.
        /// </summary>
        private const float HORIZONTAL_MOVE_THRESHOLD = 0.2f;
        private const float MIN_ORTHO_SIZE = 2.5f;
        /// <summary>
        /// A Z offset above -3 counts as the top view for OnCameraTopStateChanged.
        /// </summary>
        private const float TOP_STATE_OFFSET = -3f;
        /// <summary>
        /// Zoom target; HandleCameraZoom eases the lens toward it.
        /// </summary>
        private float _targetOrthoSize = 2.5f;
        [FormerlySerializedAs("_maxZoom")] [SerializeField]private float maxZoom = 2.5f;
        private float _targetFollowOffsetZ = -10f;
    
        [Header("References")]
        [SerializeField] private CinemachineVirtualCamera virtualCamera;
        [SerializeField] private Transform defaultParent;
        private CinemachineTransposer _cinemachineTransposer;
        /// <summary>
        /// Movement direction for this frame (x = right, z = forward). The keyboard step rebuilds
        /// it, then edge scrolling and drag pan overwrite single components.
        /// </summary>
        private Vector3 _inputDir = new Vector3(0,0,0);
        
        [Header("Edge Scrolling")]
        [SerializeField] private bool useEdgeScrolling = false;
        [SerializeField] private int edgeScrollSize = 20;
        
        [Header("Drag Pan")]
        [SerializeField] private bool useDragPan = false;
        [SerializeField] private float dragPanSpeed;
        private bool _dragPanMoveActive = false;
        private Vector2 _lastMousePosition;
        
        private Vector3 _minPoint;
        private Vector3 _maxPoint;
        /// <summary>
        /// Starts as a zero-size box at the origin, so before a room is generated the clamp pins x
        /// and z to 0.
        /// </summary>
        private Bounds _cameraMovementBounds;
        
        /// <summary>
        /// Last reported top state, so the event fires only when the state crosses the threshold.
        /// </summary>
        private bool _isOnTop;
        public static event Action<bool> OnCameraTopStateChanged;

        private void Awake()
        {
            RoomCreationManager.OnRoomGenerated += CalculateOrthoSize;
            MainMenuUI.OnMenuOpened += CenterCamera;
            
            _cinemachineTransposer = virtualCamera.GetCinemachineComponent<CinemachineTransposer>();
        }

        /// <summary>
        /// The lens opens fully zoomed out at the serialized maxZoom.
        /// </summary>
        private void OnEnable()
        {
            virtualCamera.m_Lens.OrthographicSize = maxZoom;
        }

        /// <summary>
        /// Mouse position from the previous frame, used for the orbit delta.
        /// </summary>
        Vector3 _previousMousePosition;

        /// <summary>
        /// Public switch; Update does nothing while it is false.
        /// </summary>
        public bool isActive;
        private void Update()
        {
            if (!isActive) return;
            
            if (!SaveManager.GameLoaded) return;
            
            if (MainMenuUI.menuOpened || TwitterUIManager.twitterMenuOpened || Input.GetKey(KeyCode.LeftControl)) return;

            if (GameManager.CurrentState == GameState.StartMenu) return;

            // Runs before the UI check, but HandleCameraZoom ignores the scroll itself while the
            // pointer is over UI.
            HandleCameraZoom();            // Camera Zoom

            if (EventSystem.current.IsPointerOverGameObject()) return;
            
            HandleCameraKeyboardInput();    // WASD movement
            HandleEdgeScrolling();          // Edge Scrolling
            HandleDragPan();                // Drag Panning
            
            ApplyCameraMovement();          // Camera Movement
            
            HandleCameraOrbit();            // Camera Orbit
            HandleCameraCentring();         // Camera Centring

            ClampCameraPosition();
            HandleCameraTopState();
        }

        /// <summary>
        /// Must run first each frame because it resets _inputDir. With opposite keys the later
        /// check wins, S over W and D over A. Normalizing turns the diagonal (1,0,1) into about
        /// (0.707,0,0.707).
        /// </summary>
        private void HandleCameraKeyboardInput()
        {
            _inputDir = new Vector3(0, 0, 0);
            if (Input.GetKey(KeyCode.W)) _inputDir.z = 1f;
            if (Input.GetKey(KeyCode.S)) _inputDir.z = -1f;
            if (Input.GetKey(KeyCode.A)) _inputDir.x = -1f;
            if (Input.GetKey(KeyCode.D)) _inputDir.x = 1f;
            _inputDir = _inputDir.normalized;
        }

        /// <summary>
        /// Sets unit values per axis without normalizing, so a corner scroll moves faster than a
        /// single edge.
        /// </summary>
        private void HandleEdgeScrolling()
        {
            if (!useEdgeScrolling) return;

            if (Input.mousePosition.x < edgeScrollSize) _inputDir.x = -1f;
            if (Input.mousePosition.y < edgeScrollSize) _inputDir.z = -1f;
            if (Input.mousePosition.x > Screen.width - edgeScrollSize) _inputDir.x = 1f;
            if (Input.mousePosition.y > Screen.height - edgeScrollSize) _inputDir.z = 1;
        }

        /// <summary>
        /// Middle-button drag moves the camera opposite to the mouse and is not normalized. For
        /// example, 10 px right with dragPanSpeed 0.1 and sensitivity 1 gives x = -1.
        /// </summary>
        private void HandleDragPan()
        {
            if (!useDragPan) return;

            if (Input.GetMouseButtonDown(2))
            {
                _dragPanMoveActive = true;
                _lastMousePosition = Input.mousePosition;
            }
        
            if (Input.GetMouseButtonUp(2)) _dragPanMoveActive = false;

            if (!_dragPanMoveActive) return;

            Vector2 mouseMovementDelta = (Vector2)Input.mousePosition - _lastMousePosition;

            _inputDir.x = -mouseMovementDelta.x * dragPanSpeed * _cameraSensitivityX;
            _inputDir.z = -mouseMovementDelta.y * dragPanSpeed * _cameraSensitivityY;

            _lastMousePosition = Input.mousePosition;
        }

        /// <summary>
        /// Moves along the rig's own forward and right axes. With cameraSpeed 5 at 60 fps and z =
        /// 1, that is about 0.083 units per frame.
        /// </summary>
        private void ApplyCameraMovement()
        {
            Vector3 moveVector = transform.forward * _inputDir.z + transform.right * _inputDir.x;
            moveVector = new Vector3(moveVector.x * _cameraSensitivityX, moveVector.y, moveVector.z * _cameraSensitivityY);
            transform.position += moveVector * (cameraSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Each frame with scroll input moves the target by one zoomStep whatever the scroll
        /// amount. The lerp closes deltaTime*zoomSpeed of the gap, about 0.16 per frame at 60 fps.
        /// </summary>
        private void HandleCameraZoom()
        {
            float zoom = Input.mouseScrollDelta.y;

            if (PlacingObjects.isHoveringObject ||
                EventSystem.current.IsPointerOverGameObject())
                zoom = 0;
            
            if (zoom > 0) _targetOrthoSize -= zoomStep;
            if (zoom < 0) _targetOrthoSize += zoomStep;
            
            _targetOrthoSize = Mathf.Clamp(_targetOrthoSize, minZoom, maxZoom);
        
            virtualCamera.m_Lens.OrthographicSize = Mathf.Lerp(virtualCamera.m_Lens.OrthographicSize, _targetOrthoSize, Time.deltaTime * zoomSpeed);
        }

        private void HandleCameraOrbit()
        {
            // The position is still tracked while the button is up, so the first orbit frame has
            // no jump.
            if (!Input.GetMouseButton(1))
            {
                _previousMousePosition = Input.mousePosition;
                return;
            }
            
            if (Mathf.Abs(Input.GetAxis("Mouse X")) > HORIZONTAL_MOVE_THRESHOLD)
            {
                // The position is refreshed on skipped frames too, so the next delta does not
                // include horizontal motion.
                _previousMousePosition = Input.mousePosition;
                return;
            }
            
            Vector3 deltaMousePosition = Input.mousePosition - _previousMousePosition;
            
            _previousMousePosition = Input.mousePosition;

            // Moving the mouse up pulls the camera further back. A 10 px rise at deltaTime 0.016
            // with orbitSpeed 3 lowers Z by 0.48.
            _targetFollowOffsetZ -= deltaMousePosition.y * Time.deltaTime * orbitSpeed * _cameraSensitivityY;
            _targetFollowOffsetZ = Mathf.Clamp(_targetFollowOffsetZ, MIN_Z_FOLLOW_OFFSET, MAX_Z_FOLLOW_OFFSET);
            
            Vector3 followOffset = new Vector3(0f, MIN_Y_FOLLOW_OFFSET, _targetFollowOffsetZ);
            _cinemachineTransposer.m_FollowOffset = followOffset;
        }

        private void HandleCameraCentring()
        {
            if (!Input.GetKeyDown(KeyCode.C)) return;
            CenterCamera();
        }

        /// <summary>
        /// Also called when the main menu opens; it resets the position, zoom target and tilt to
        /// the furthest-back view.
        /// </summary>
        public void CenterCamera()
        {
            transform.position = new Vector3(defaultParent.position.x, BASE_Y_POS, defaultParent.position.z);
            
            _targetOrthoSize = maxZoom;
            _cinemachineTransposer.m_FollowOffset = new Vector3(0f, MIN_Y_FOLLOW_OFFSET, MIN_Z_FOLLOW_OFFSET);
            _targetFollowOffsetZ = MIN_Z_FOLLOW_OFFSET;
            
            OnCameraTopStateChanged?.Invoke(false);
        }

        /// <summary>
        /// Maps the 2D room corners to x/z. The size is half the larger extent, at least 2.5: a
        /// 12×8 room gives 6, a 4×3 room gives 2, raised to 2.5.
        /// </summary>
        private void CalculateOrthoSize(Vector2 minPoint, Vector2 maxPoint, bool sameSize)
        {
            transform.position = defaultParent.position;
            
            _minPoint = new Vector3(minPoint.x, 0f, minPoint.y);
            _maxPoint = new Vector3(maxPoint.x, 0f, maxPoint.y);

            Bounds bounds = new Bounds();
            bounds.min = _minPoint;
            bounds.max = _maxPoint;
            
            float orthoSize = Mathf.Max(bounds.size.x, bounds.size.z) * 0.5f;
            orthoSize = Mathf.Max(MIN_ORTHO_SIZE, orthoSize);
            
            // CenterCamera sets the zoom target from the old maxZoom; the lines below overwrite it
            // with the new size.
            CenterCamera();
            SetCameraBounds();

            maxZoom = orthoSize;
            _targetOrthoSize = orthoSize;
            virtualCamera.m_Lens.OrthographicSize = orthoSize;
        }

        /// <summary>
        /// Adds a 4-unit margin on each side; a room spanning 0..10 allows -4..14.
        /// </summary>
        private void SetCameraBounds()
        {
            _cameraMovementBounds = new Bounds();
            _cameraMovementBounds.min = new Vector3(_minPoint.x - 4, 0, _minPoint.z - 4);
            _cameraMovementBounds.max = new Vector3(_maxPoint.x + 4, 0, _maxPoint.z + 4);
        }

        /// <summary>
        /// Clamps only x and z; y is left as is.
        /// </summary>
        private void ClampCameraPosition()
        {
            Vector3 cameraPosition = transform.position;
            float clampedX = Mathf.Clamp(cameraPosition.x, _cameraMovementBounds.min.x, _cameraMovementBounds.max.x);
            float clampedZ = Mathf.Clamp(cameraPosition.z, _cameraMovementBounds.min.z, _cameraMovementBounds.max.z);

            cameraPosition = new Vector3(clampedX, cameraPosition.y, clampedZ);
            transform.position = cameraPosition;
        }

        private void HandleCameraTopState()
        {
            if (_targetFollowOffsetZ > TOP_STATE_OFFSET && !_isOnTop)
            {
                _isOnTop = true;
                OnCameraTopStateChanged?.Invoke(_isOnTop);
            }
            else if (_targetFollowOffsetZ <= TOP_STATE_OFFSET && _isOnTop)
            {
                _isOnTop = false;
                OnCameraTopStateChanged?.Invoke(_isOnTop);
            }
        }
        
        /// <summary>
        /// Public setters for the sensitivity multipliers.
        /// </summary>
        public void SetSensitivityX(float newValue) => _cameraSensitivityX = newValue;

        public void SetSensitivityY(float newValue) => _cameraSensitivityY = newValue;

        private void OnDestroy()
        {
            RoomCreationManager.OnRoomGenerated -= CalculateOrthoSize;
            MainMenuUI.OnMenuOpened -= CenterCamera;
        }
    }
}
