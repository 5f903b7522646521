using Cinemachine;
using GeneralSystems;
using Placing;
using Saving;
using TwitterAPI;
using UI.MainMenu;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CameraSystems
{
    /// <summary>
    /// Moves this transform, which is the follow target, across the XZ plane. It drives
    /// field-of-view zoom and a vertical orbit through the transposer's follow offset, and keeps
    /// the target inside the room bounds.
    /// </summary>
    public class CameraControllerPerspective : MonoBehaviour
    {
        private const float BASE_Y_POS = 1f;
        private const float MIN_Y_FOLLOW_OFFSET = 5.8f;
        private const float MAX_Y_FOLLOW_OFFSET = 10.8f;
        private const float MAX_Z_FOLLOW_OFFSET = -0.01f;
        private const float MIN_Z_FOLLOW_OFFSET = -10f;

        private const float HORIZONTAL_MOVE_THRESHOLD = 0.2f;

        private const float MIN_FOV_SIZE = 25f;

        private const float TOP_STATE_OFFSET = -3f;

        public static event System.Action<bool> OnCameraTopStateChanged;

        [Header("Base Camera Settings")]
        [SerializeField]
        private float cameraSpeed = 5f;

        [SerializeField]
        private float zoomSpeed = 10f;

        [SerializeField]
        private float zoomStep = 1.5f;
        [SerializeField]
        private float minZoom = 5f;
        [SerializeField]
        private float orbitSpeed = 3f;

        private float _cameraSensitivityX = 1f;
        private float _cameraSensitivityY = 1f;

        private float _targetFov = 25f;

        [SerializeField]
        private float maxZoom = 25f;
        private float _targetFollowOffsetZ = MIN_Z_FOLLOW_OFFSET;

        private float _targetFollowOffsetY = MIN_Y_FOLLOW_OFFSET;

        [Header("References")]
        [SerializeField]
        private CinemachineVirtualCamera virtualCamera;
        [SerializeField]
        private Transform defaultParent;
        private CinemachineTransposer _cinemachineTransposer;
        private Vector3 _inputDir;

        [Header("Edge Scrolling")]
        [SerializeField]
        private bool useEdgeScrolling;

        [SerializeField]
        private int edgeScrollSize = 20;
        [Header("Drag Pan")]
        [SerializeField]
        private bool useDragPan = false;
        [SerializeField]
        private float dragPanSpeed;

        private bool _dragPanMoveActive;
        private Vector2 _lastMousePosition;
        private Vector3 _minPoint;
        private Vector3 _maxPoint;
        private Bounds _cameraMovementBounds = default;
        private bool _isOnTop;
        public bool isActive = false;
        private Vector3 _previousMousePosition;

        private void Awake()
        {
            RoomCreation.RoomCreationManager.OnRoomGenerated += CalculateFieldOfView;
            MainMenuUI.OnMenuOpened += CenterCamera;
            _cinemachineTransposer = virtualCamera.GetCinemachineComponent<CinemachineTransposer>();
        }

        private void OnEnable()
        {
            // Only the lens is reset here; _targetFov keeps its value, so the next zoom update
            // lerps back toward it.
            virtualCamera.m_Lens.FieldOfView = maxZoom;
        }

        private void Update()
        {
            if (!isActive)
            {
                return;
            }
            if (!SaveManager.GameLoaded)
            {
                return;
            }
            if (MainMenuUI.menuOpened || TwitterUIManager.twitterMenuOpened ||
                Input.GetKey(KeyCode.LeftAlt))
            {
                return;
            }
            // Camera input is ignored entirely while the game is in the Playing state.
            if (GameManager.CurrentState == GameState.Playing)
            {
                return;
            }

            // The order matters. Keyboard input rebuilds _inputDir, then edge scrolling and drag
            // pan overwrite single axes of it before movement applies it. Clamping runs after
            // movement and centring so both end inside the bounds.
            HandleCameraZoom();

            HandleCameraKeyboardInput();

            HandleEdgeScrolling();

            HandleDragPan();

            ApplyCameraMovement();

            HandleCameraOrbit();

            HandleCameraCentring();

            ClampCameraPosition();

            HandleCameraTopState();
        }

        private void HandleCameraKeyboardInput()
        {
            // This is reset every frame because the later handlers only overwrite axes, so a
            // direction left over from the last frame would keep moving the camera.
            _inputDir = new Vector3(0, 0, 0);

            if (Input.GetKey(KeyCode.W))
            {
                _inputDir.z = +1f;
            }
            if (Input.GetKey(KeyCode.S))
            {
                _inputDir.z = -1f;
            }
            if (Input.GetKey(KeyCode.A))
            {
                _inputDir.x = -1f;
            }
            if (Input.GetKey(KeyCode.D))
            {
                _inputDir.x = +1f;
            }

            // Normalizing keeps diagonals from being faster: W+D gives (1,0,1), which becomes
            // about (0.707,0,0.707). Edge scrolling and drag pan write after this, so their values
            // are not normalized.
            _inputDir = _inputDir.normalized;
        }

        private void HandleEdgeScrolling()
        {
            if (!useEdgeScrolling)
            {
                return;
            }
            if (Input.mousePosition.x < edgeScrollSize)
            {
                _inputDir.x = -1f;
            }
            if (Input.mousePosition.y < edgeScrollSize)
            {
                _inputDir.z = -1f;
            }
            if (Input.mousePosition.x > Screen.width - edgeScrollSize)
            {
                _inputDir.x = +1f;
            }
            if (Input.mousePosition.y > Screen.height - edgeScrollSize)
            {
                _inputDir.z = +1f;
            }
        }

        private void HandleDragPan()
        {
            if (!useDragPan)
            {
                return;
            }

            if (Input.GetMouseButtonDown(2))
            {
                _dragPanMoveActive = true;
                _lastMousePosition = Input.mousePosition;
            }

            if (Input.GetMouseButtonUp(2))
            {
                _dragPanMoveActive = false;
            }

            if (_dragPanMoveActive)
            {
                Vector2 mouseMovementDelta = (Vector2)Input.mousePosition - _lastMousePosition;
                // Drag pan writes the scaled pixel delta, which is not limited to ±1. The sign is
                // negated so the scene follows the cursor. ApplyCameraMovement multiplies by
                // sensitivity again.
                _inputDir.x = -mouseMovementDelta.x * dragPanSpeed * _cameraSensitivityX;
                _inputDir.z = -mouseMovementDelta.y * dragPanSpeed * _cameraSensitivityY;

                _lastMousePosition = Input.mousePosition;
            }
        }

        private void ApplyCameraMovement()
        {
            // forward and right are taken from this transform. Only X and Z get the sensitivities,
            // and Y passes through unscaled.
            Vector3 moveDir = transform.forward * _inputDir.z + transform.right * _inputDir.x;
            moveDir = new Vector3(moveDir.x*_cameraSensitivityX, moveDir.y, moveDir.z*_cameraSensitivityY);
            
            transform.position += moveDir * cameraSpeed * Time.deltaTime;
        }

        private void HandleCameraZoom()
        {
            float scrollDelta = Input.mouseScrollDelta.y;
            // Scrolling is dropped over UI or a hovered object so that one wheel turn doesn't also
            // zoom.
            if (PlacingObjects.isHoveringObject || EventSystem.current.IsPointerOverGameObject())
            {
                scrollDelta = 0f;
            }
            if (scrollDelta > 0)
            {
                _targetFov -= zoomStep;
            }
            if (scrollDelta < 0)
            {
                _targetFov += zoomStep;
            }

            // Clamping the target first means the lerp can never overshoot the zoom limits. At 60
            // fps with zoomSpeed 10, t is about 0.167 of the remaining gap per frame. Lerp clamps
            // t at 1, so a frame longer than 0.1 s snaps straight to the target.
            _targetFov = Mathf.Clamp(_targetFov, minZoom, maxZoom);
            virtualCamera.m_Lens.FieldOfView = Mathf.Lerp(virtualCamera.m_Lens.FieldOfView, _targetFov, Time.deltaTime * zoomSpeed);
        }

        private void HandleCameraOrbit()
        {
            // The position is tracked while the button is up so the first orbit frame doesn't jump
            // by all the mouse travel since the last orbit.
            if (!Input.GetMouseButton(1))
            {
                _previousMousePosition = Input.mousePosition;
                return;
            }
            // Frames with clearly horizontal mouse motion are skipped, so only a vertical drag
            // orbits.
            if (Mathf.Abs(Input.GetAxis("Mouse X")) > HORIZONTAL_MOVE_THRESHOLD)
            {
                _previousMousePosition = Input.mousePosition;
                return;
            }
            Vector3 moveVector = Input.mousePosition - _previousMousePosition;
            _previousMousePosition = Input.mousePosition;
            // Y moves at half the rate of Z. A 10 px upward drag at dt 0.016 with orbitSpeed 3 and
            // sensitivities of 1 lowers Z by 0.48 and Y by 0.24.
            _targetFollowOffsetZ -= moveVector.y * Time.deltaTime * orbitSpeed * _cameraSensitivityY;
            _targetFollowOffsetY -= moveVector.y * Time.deltaTime * orbitSpeed * 0.5f * _cameraSensitivityX;

            // Z stays within [-10, -0.01] and Y within [5.8, 10.8].
            _targetFollowOffsetZ = Mathf.Clamp(_targetFollowOffsetZ, MIN_Z_FOLLOW_OFFSET, MAX_Z_FOLLOW_OFFSET);
            _targetFollowOffsetY = Mathf.Clamp(_targetFollowOffsetY, MIN_Y_FOLLOW_OFFSET, MAX_Y_FOLLOW_OFFSET);

            Vector3 targetFollowOffset = new Vector3(0, _targetFollowOffsetY, _targetFollowOffsetZ);
            _cinemachineTransposer.m_FollowOffset = targetFollowOffset;
        }

        private void HandleCameraCentring()
        {
            if (!Input.GetKeyDown(KeyCode.C))
            {
                return;
            }

            CenterCamera();
        }

        public void CenterCamera()
        {
            // Height is forced to BASE_Y_POS whatever defaultParent's Y is.
            transform.position = new Vector3(defaultParent.position.x, BASE_Y_POS, defaultParent.position.z);

            _targetFov = maxZoom;

            _cinemachineTransposer.m_FollowOffset = new Vector3(0, MIN_Y_FOLLOW_OFFSET, MIN_Z_FOLLOW_OFFSET);
            _targetFollowOffsetZ = MIN_Z_FOLLOW_OFFSET;
            _targetFollowOffsetY = MIN_Y_FOLLOW_OFFSET;
            // _isOnTop is not cleared here. If it was true, HandleCameraTopState raises false
            // again on the next active frame, since Z is back at -10.
            OnCameraTopStateChanged?.Invoke(false);
        }

        /// <summary>
        /// This runs on room generation. The largest XZ extent times 5 gives the zoom-out limit,
        /// with a floor of 25. An 8×6 room gives 40, and a 4×3 room gives 20, which is raised to
        /// 25.
        /// </summary>
        private void CalculateFieldOfView(Vector2 minPoint, Vector2 maxPoint, bool sameSize)
        {
            transform.position = defaultParent.position;
            _minPoint = new Vector3(minPoint.x, 0, minPoint.y);
            _maxPoint = new Vector3(maxPoint.x, 0, maxPoint.y);
            Bounds bounds = default;
            bounds.min = _minPoint;
            bounds.max = _maxPoint;
            float roomSize = Mathf.Max(bounds.size.x, bounds.size.z) * 5f;
            roomSize = Mathf.Max(MIN_FOV_SIZE, roomSize);
            // CenterCamera sets _targetFov from the old maxZoom, which is why maxZoom, _targetFov
            // and the lens are assigned only after it.
            CenterCamera();
            SetCameraBounds();
            maxZoom = roomSize;
            _targetFov = roomSize;
            virtualCamera.m_Lens.FieldOfView = roomSize;
        }

        private void SetCameraBounds()
        {
            // A 4-unit margin surrounds the room. Until a room is generated the bounds are
            // default, a zero-size box at the origin, so X and Z are pinned to 0.
            _cameraMovementBounds = default;
            _cameraMovementBounds.min = new Vector3(_minPoint.x - 4f, 0f, _minPoint.z - 4f);
            _cameraMovementBounds.max = new Vector3(_maxPoint.x + 4f, 0f, _maxPoint.z + 4f);
        }

        private void ClampCameraPosition()
        {
            Vector3 inBoundsCameraPosition = transform.position;
            float clampedX = Mathf.Clamp(inBoundsCameraPosition.x, _cameraMovementBounds.min.x, _cameraMovementBounds.max.x);
            float clampedZ = Mathf.Clamp(inBoundsCameraPosition.z, _cameraMovementBounds.min.z, _cameraMovementBounds.max.z);
            inBoundsCameraPosition = new Vector3(clampedX, inBoundsCameraPosition.y, clampedZ);
            transform.position = inBoundsCameraPosition;
        }

        private void HandleCameraTopState()
        {
            // The camera counts as "on top" when the Z offset is above -3. The event fires only
            // when that state flips.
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

        public void SetSensitivityX(float newValue)
        {
            _cameraSensitivityX = newValue;
        }

        public void SetSensitivityY(float newValue)
        {
            _cameraSensitivityY = newValue;
        }

        private void OnDestroy()
        {
            RoomCreation.RoomCreationManager.OnRoomGenerated -= CalculateFieldOfView;
            MainMenuUI.OnMenuOpened -= CenterCamera;
        }
    }
}
