/*
 * Turns the room's root transform about the vertical axis: in 90-degree steps from Q and E, freely
 * while the right mouse button is dragged, and as a slow spin while the main menu is open. The
 * resulting angle, snapped to 90, is broadcast through OnRoomRotated. Awake wires handlers to room
 * creation, game state, menu, saving and both camera controllers, and OnDestroy removes the same
 * set. Keyed turns lock rotation, state changes and placing until their tween ends. Auto-rotation
 * stays blocked until furniture has loaded and is blocked again when the save slot changes.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using DG.Tweening;
using Saving;
using Saving.SaveLoadSystems;
using UnityEngine;
using UnityEngine.EventSystems;
using CameraSystems;
using Placing;
using RoomCreation;
using TwitterAPI;
using UI.MainMenu;

namespace GeneralSystems
{
    public class RoomRotation : MonoBehaviour
    {
        public static RoomRotation instance;

        public bool canRotate = true;

        /// <summary>
        /// Starts true, so opening the menu cannot start auto-rotation until OnFurnitureLoaded
        /// clears it.
        /// </summary>
        private bool _autoRotateBlocked = true;

        [SerializeField] private float cameraRotationSpeed = 300;

        private float _roomRotationSensitivity = 1f;

        [SerializeField] private Transform defaultParent;

        public static event Action<int> OnRoomRotated;

        private const float ROOM_ROTATION_ANGLE = 90;

        private const float TWEEN_TIME = 0.25f;

        /// <summary>
        /// Each auto-rotate step waits this twice, 20 seconds in all, matching
        /// AUTOROTATE_TWEEN_TIME so the next tween starts as the last one ends.
        /// </summary>
        private const float AUTOROTATE_TIME = 10;

        private const float AUTOROTATE_TWEEN_TIME = 20;

        /// <summary>
        /// Last snapped angle sent by mouse rotation; -1 matches no angle, so the first drag
        /// reports unless it snaps to 360.
        /// </summary>
        private float _lastMouseRotationEvent = -1;
        
        public int CurrentRoomRotation => (int) defaultParent.eulerAngles.y;

        private void Awake()
        {
            instance = this;
            RoomCreationManager.OnRoomGenerated += SetDefaultRotation;
            GameManager.OnGameStateChanged += ResetCamera;
            GameManager.OnGameStateChanged += StopRotateOnBluePrint;
            MainMenuUI.OnMenuOpened += StartAutoRotate;
            MainMenuUI.OnMenuClosed += StopAutoRotate;
            SaveManager.OnSave += StopRotationOnSave;
            SaveManager.OnLoadingStarted += StopAutoRotate;
            SaveManager.OnSaveSlotChanged += BlockAutoRotate;
            FurnitureSaveLoad.OnFurnitureLoaded += UnblockAutoRotate;
            CameraControllerOrthographic.OnCameraTopStateChanged += InvokeCameraRotated;
            CameraControllerPerspective.OnCameraTopStateChanged += InvokeCameraRotated;
        }

        private void Update()
        {
            // Input over UI elements, or while the main menu or Twitter menu is open, doesn't turn
            // the room.
            if (EventSystem.current.IsPointerOverGameObject()) return;
            if (MainMenuUI.menuOpened || TwitterUIManager.twitterMenuOpened) return;

            if (Input.GetKeyDown(KeyCode.Q) && canRotate)
                RotateRoom(ROOM_ROTATION_ANGLE);

            if (Input.GetKeyDown(KeyCode.E) && canRotate)
                RotateRoom(-ROOM_ROTATION_ANGLE);

            // Holding left Ctrl suppresses the C reset.
            if (Input.GetKeyDown(KeyCode.C) && canRotate && !Input.GetKey(KeyCode.LeftControl))
                ResetCamera(GameState.Placing);

            RotateRoomFromMouse();
        }

        private void StartAutoRotate()
        {
            if (_autoRotateBlocked) return;

            // Finishes any running tween so it cannot overwrite the reset below.
            defaultParent.transform.DOComplete();

            ResetCamera(GameState.Placing);
            
            // The arguments are ignored; this only broadcasts the current angle, which is 0 after
            // the reset.
            SetDefaultRotation(Vector2.zero, Vector2.zero, sameSize: true);

            StartCoroutine(AutoRotateRoom());
        }

        private void BlockAutoRotate()
        {
            _autoRotateBlocked = true;
        }

        private void UnblockAutoRotate()
        {
            _autoRotateBlocked = false;
            StartAutoRotate();
        }

        /// <summary>
        /// Loops forever; StopAutoRotate and StopRotationOnSave end it with StopAllCoroutines.
        /// </summary>
        private IEnumerator AutoRotateRoom()
        {
            while (true)
            {
                var currentAngle = defaultParent.eulerAngles.y;

                defaultParent.transform
                    .DORotate(new Vector3(0, defaultParent.rotation.eulerAngles.y + ROOM_ROTATION_ANGLE, 0),
                        AUTOROTATE_TWEEN_TIME, RotateMode.Fast)
                    .SetEase(Ease.Linear);

                yield return new WaitForSeconds(AUTOROTATE_TIME);
                
                // Announced halfway through the 20-second tween: from 0 this gives (0+1)*90 % 360
                // = 90, and from 270 it gives 360 % 360 = 0.
                var newAngle = (Mathf.Round(currentAngle / ROOM_ROTATION_ANGLE) + 1) * ROOM_ROTATION_ANGLE % 360;
                OnRoomRotated?.Invoke((int)newAngle);

                yield return new WaitForSeconds(AUTOROTATE_TIME);
            }
        }

        private void StopAutoRotate()
        {
            StopAllCoroutines();
            defaultParent.transform.DOComplete();

            ResetCamera(GameState.Placing);
            
            SetDefaultRotation(Vector2.zero, Vector2.zero, sameSize: true);

            canRotate = true;
        }

        private void StopRotationOnSave()
        {
            StopAllCoroutines();
            defaultParent.transform.DOComplete();

            canRotate = true;
        }

        private void RotateRoom(float angle)
        {
            // While false, Q, E, C and mouse dragging are ignored; OnComplete sets it back.
            canRotate = false;

            GameManager.StateChangeBlocked = true;
            PlacingObjects.placingBlocked = true;

            defaultParent.DOComplete();

            // Rounding keeps steps on the 90-degree grid after free mouse rotation; at 100
            // degrees, Q gives round(190/90) = 2, so 180.
            var targetAngle = Mathf.Round((defaultParent.rotation.eulerAngles.y + angle) / ROOM_ROTATION_ANGLE) *
                              ROOM_ROTATION_ANGLE;

            defaultParent.transform
                .DORotate(new Vector3(0, targetAngle, 0), TWEEN_TIME, RotateMode.Fast)
                .OnComplete(() =>
                {
                    // Reports the angle after the tween, then lifts the three locks set at the
                    // start.
                    OnRoomRotated?.Invoke((int) defaultParent.eulerAngles.y);

                    GameManager.StateChangeBlocked = false;
                    PlacingObjects.placingBlocked = false;

                    canRotate = true;
                });
        }

        private void RotateRoomFromMouse()
        {
            // Needs the right mouse button held; skipped in blueprint state and during keyed
            // turns.
            if (!Input.GetMouseButton(1) || !canRotate || GameManager.CurrentState == GameState.BluePrint) return;

            // Horizontal mouse movement scaled by speed, sensitivity and deltaTime, with its sign
            // inverted.
            var axisInput = -Input.GetAxis("Mouse X") * cameraRotationSpeed * _roomRotationSensitivity * Time.deltaTime;
            // Taken before this frame's rotation is applied, so the reported step lags by one
            // frame.
            var targetAngle = Mathf.Round(defaultParent.rotation.eulerAngles.y / ROOM_ROTATION_ANGLE) *
                              ROOM_ROTATION_ANGLE;

            defaultParent.Rotate(0, axisInput, 0);

            // Reports only when the nearest 90-degree step changes, e.g. 44 snaps to 0 and 46 to
            // 90; 360 is skipped as the same orientation as 0.
            if (_lastMouseRotationEvent != targetAngle && targetAngle != 360)
            {
                _lastMouseRotationEvent = targetAngle;
                OnRoomRotated?.Invoke((int) targetAngle);
            }
        }

        public void SetRoomRotationSensitivity(float value)
        {
            _roomRotationSensitivity = value;
        }

        /// <summary>
        /// Also handles OnRoomGenerated; the arguments are unused.
        /// </summary>
        private void SetDefaultRotation(Vector2 minPoint, Vector2 maxPoint, bool sameSize)
        {
            OnRoomRotated?.Invoke((int) defaultParent.eulerAngles.y);
        }

        private void ResetCamera(GameState state)
        {
            // Subscribed to every game state change, so any state change snaps the room back to 0.
            defaultParent.transform.rotation = Quaternion.identity;
            SetDefaultRotation(Vector2.zero, Vector2.zero, sameSize: true);
        }

        private async void StopRotateOnBluePrint(GameState state)
        {
            // Defers the check until the state-change event invocation has returned.
            await Task.Yield();
            if (state == GameState.BluePrint)
                StopAutoRotate();
        }

        /// <summary>
        /// Acts only when the camera leaves the top view; 359 rounds to 360 and is sent as 0.
        /// </summary>
        private void InvokeCameraRotated(bool isOnTop)
        {
            if (isOnTop) return;

            var targetAngle = (int) (Mathf.Round(defaultParent.rotation.eulerAngles.y / ROOM_ROTATION_ANGLE) *
                                     ROOM_ROTATION_ANGLE);

            if (targetAngle == 360) targetAngle = 0;
            OnRoomRotated?.Invoke(targetAngle);
        }

        private void OnDestroy()
        {
            RoomCreationManager.OnRoomGenerated -= SetDefaultRotation;
            GameManager.OnGameStateChanged -= ResetCamera;
            GameManager.OnGameStateChanged -= StopRotateOnBluePrint;
            MainMenuUI.OnMenuOpened -= StartAutoRotate;
            MainMenuUI.OnMenuClosed -= StopAutoRotate;
            SaveManager.OnSave -= StopRotationOnSave;
            SaveManager.OnLoadingStarted -= StopAutoRotate;
            SaveManager.OnSaveSlotChanged -= BlockAutoRotate;
            FurnitureSaveLoad.OnFurnitureLoaded -= UnblockAutoRotate;
            CameraControllerOrthographic.OnCameraTopStateChanged -= InvokeCameraRotated;
            CameraControllerPerspective.OnCameraTopStateChanged -= InvokeCameraRotated;
        }
    }
}
