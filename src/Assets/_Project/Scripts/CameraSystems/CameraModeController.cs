/*
 * Keeps one of two camera rigs, orthographic or perspective, live and lets a button swap between
 * them. The blueprint camera is on only in the blueprint state, and both rigs are off while
 * playing. Opening the main menu nudges the active rig by 0.7 toward negative x and z, and closing
 * the menu nudges it back. All event handlers are hooked in Awake.
 */
using BluePrint;
using DG.Tweening;
using GeneralSystems;
using Placing;
using Saving;
using System.Collections;
using UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;

namespace CameraSystems
{
    public class CameraModeController : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.25f;
        private const float CAMERA_MOVE = 0.7f;

        /// <summary>
        /// Selected rig. It starts true, so Start activates the orthographic rig first, and the
        /// choice survives the Playing state.
        /// </summary>
        private bool _isOrthographic = true;
        [SerializeField]
        private GameObject cameraOrthographic;
        [SerializeField]
        private GameObject virtualCameraOrthographic;

        [SerializeField]
        private GameObject cameraPerspective;
        [SerializeField]
        private GameObject virtualCameraPerspective;

        [SerializeField]
        private CameraControllerOrthographic cameraControllerOrthographic;
        [SerializeField]
        private CameraControllerPerspective cameraControllerPerspective;

        [SerializeField]
        private GameObject blueprintCamera;
        [SerializeField]
        private Button modeSwitchButton;

        /// <summary>
        /// Cleared when loading starts or once an offset is applied, and set again when a game
        /// loads or the menu closes, so repeated menu opens do not stack offsets.
        /// </summary>
        private bool _canOffsetCamera = true;
        private void Awake()
        {
            GameManager.OnGameStateChanged += SetCamerasActiveOnGameStateChanged;
            MainMenuUI.OnMenuOpened += OffsetCamera;
            MainMenuUI.OnMenuClosed += ResetCamera;
            SaveManager.OnLoadingStarted += OnLoadingStarted;
            SaveManager.OnGameLoaded += OnGameLoaded;
            modeSwitchButton.onClick.AddListener(SwitchCameras);
        }

        private void OnGameLoaded()
        {
            _canOffsetCamera = true;
        }

        private void OnLoadingStarted()
        {
            _canOffsetCamera = false;
        }

        private void Start()
        {
            SetCamerasActiveState();
        }

        private void SwitchCameras()
        {
            _isOrthographic = !_isOrthographic;
            if (_isOrthographic)
            {
                // The newly selected controller is centred here, then ResetCameraPositions
                // overwrites its position from the other controller.
                cameraControllerOrthographic.CenterCamera();
            }
            else
            {
                cameraControllerPerspective.CenterCamera();
            }
            SetCamerasActiveState();
            ResetCameraPositions();
        }

        private void SetCamerasActiveState()
        {
            // Camera, virtual camera and the controller's isActive flag all follow the selected
            // mode, and the other rig gets the opposite.
            cameraOrthographic.SetActive(_isOrthographic);
            virtualCameraOrthographic.SetActive(_isOrthographic);
            cameraControllerOrthographic.isActive = _isOrthographic;


            cameraPerspective.SetActive(!_isOrthographic);
            virtualCameraPerspective.SetActive(!_isOrthographic);
            cameraControllerPerspective.isActive = !_isOrthographic;
        }

        private void ResetCameraPositions()
        {
            // Copies the previous rig's position into the newly active one. For example, switching
            // to perspective while the orthographic rig sits at (3, 10, 4) puts the perspective
            // rig at (3, 10, 4).
            if (_isOrthographic)
            {
                cameraControllerOrthographic.transform.position = cameraControllerPerspective.transform.position;
            }
            else
            {
                cameraControllerPerspective.transform.position = cameraControllerOrthographic.transform.position;
            }
        }

        private void SetCamerasActiveOnGameStateChanged(GameState state)
        {
            blueprintCamera.SetActive(state == GameState.BluePrint);
            // Playing turns both rigs off without changing _isOrthographic, so any later state
            // other than Playing restores the same mode.
            if (state == GameState.Playing)
            {
                cameraOrthographic.SetActive(false);
                virtualCameraOrthographic.SetActive(false);
                cameraControllerOrthographic.isActive = false;
                cameraPerspective.SetActive(false);
                virtualCameraPerspective.SetActive(false);
                cameraControllerPerspective.isActive = false;
            }
            else
            {
                SetCamerasActiveState();
            }
        }

        private void OffsetCamera()
        {
            StartCoroutine(DelayedOffset());
        }

        private IEnumerator DelayedOffset()
        {
            // Completes running moves on both controllers so that a reset still in progress lands
            // on its target before the position is read.
            yield return null;
            cameraControllerOrthographic.transform.DOComplete();
            cameraControllerPerspective.transform.DOComplete();
            // Skipped while loading or when an offset is already applied, though the tweens above
            // are still completed.
            if (!_canOffsetCamera)
            {
                yield break;
            }
            yield return null;
            yield return null;
            Vector3 currentPos;
            if (_isOrthographic)
            {
                currentPos = cameraControllerOrthographic.transform.position;
                // From (5, 10, 5) the rig tweens to (4.3, 10, 4.3) over 0.25 s.
                cameraControllerOrthographic.transform.DOMove(new Vector3(currentPos.x - CAMERA_MOVE, currentPos.y, currentPos.z - CAMERA_MOVE), TWEEN_TIME);
            }
            else
            {
                currentPos = cameraControllerPerspective.transform.position;
                cameraControllerPerspective.transform.DOMove(new Vector3(currentPos.x - CAMERA_MOVE, currentPos.y, currentPos.z - CAMERA_MOVE), TWEEN_TIME);
            }
            _canOffsetCamera = false;
        }

        private void ResetCamera()
        {
            StartCoroutine(DelayedReset());
        }

        private IEnumerator DelayedReset()
        {
            yield return null;
            // Re-arms offsetting so the next menu open can offset again.
            _canOffsetCamera = true;
            cameraControllerOrthographic.transform.DOComplete();
            cameraControllerPerspective.transform.DOComplete();
            yield return null;
            yield return null;
            Vector3 currentPos;
            if (_isOrthographic)
            {
                currentPos = cameraControllerOrthographic.transform.position;
                // Moves +0.7 in x and z, taking (4.3, 10, 4.3) back to (5, 10, 5).
                cameraControllerOrthographic.transform.DOMove(new Vector3(currentPos.x + CAMERA_MOVE, currentPos.y, currentPos.z + CAMERA_MOVE), TWEEN_TIME);
            }
            else
            {
                currentPos = cameraControllerPerspective.transform.position;
                cameraControllerPerspective.transform.DOMove(new Vector3(currentPos.x + CAMERA_MOVE, currentPos.y, currentPos.z + CAMERA_MOVE), TWEEN_TIME);
            }
        }

        private void OnDestroy()
        {
            // Unhooks the static events so they stop calling into this destroyed component.
            GameManager.OnGameStateChanged -= SetCamerasActiveOnGameStateChanged;
            MainMenuUI.OnMenuOpened -= OffsetCamera;
            MainMenuUI.OnMenuClosed -= ResetCamera;
            SaveManager.OnLoadingStarted -= OnLoadingStarted;
            SaveManager.OnGameLoaded -= OnGameLoaded;
        }
    }
}
