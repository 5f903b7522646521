/*
 * Passes up to 16 windows that touch this wall's trigger collider into per-slot shader properties
 * on every material of the wall renderer. Trigger enter and exit add and remove Window components
 * in windowsObjs, and each listed window's OnWindowDestroyed event also removes it. Each frame,
 * Update writes position, scaled bounds, negated rotation and type into slot j for the window at
 * list index j. A slot is cleared by writing zeros, which happens for hidden windows, on removal,
 * and when RoomCreationManager reports a room-size change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RoomCreation
{
    /// <summary>
    ///     A class that uses a shader to visualize windows on the walls.
    /// </summary>
    public class WallWindowShaderController : MonoBehaviour
    {
        /// <summary>
        /// Caps windowsObjs, and with it the slot indices 0 to 15 that are written and cleared;
        /// OnTriggerEnter refuses new windows once the list holds 16.
        /// </summary>
        private const int MAX_WINDOWS_AMOUNT = 16;

        /// <summary>
        /// These are base names only; SetMaterialProperties appends the slot index, so slot 3
        /// becomes _WindowPosition3, _WindowBound3 and so on.
        /// </summary>
        private const string WINDOW_POSITION_PROPERTY = "_WindowPosition";
        private const string WINDOW_BOUNDS_PROPERTY = "_WindowBound";
        private const string WINDOW_ROTATION_PROPERTY = "_WindowRotation";
        private const string WINDOW_TYPE_PROPERTY = "_WindowType";

        [SerializeField]
        private Renderer renderer;
        [SerializeField]
        private BoxCollider boxCollider;
        [SerializeField]
        private LayerMask windowsMask;

        /// <summary>
        /// A window's index in this list is its shader slot; removing one shifts every later window
        /// down one slot, and Update writes them there on the next frame.
        /// </summary>
        [SerializeField]
        private List<Window> windowsObjs = new List<Window>();

        private void Awake()
        {
            RoomCreationManager.OnRoomGenerated += ClearWindowsOnRoomResize;
        }

        private void ClearWindowsOnRoomResize(Vector2 minPoint, Vector2 maxPoint, bool roomSizeNotChanged)
        {
            if (roomSizeNotChanged) return;

            // Zeroes all 16 slots on every material, not only the used ones; windows still in the
            // list are written again by the next Update.
            for(int i = 0; i < renderer.materials.Length; i++)
            {
                for(int j = 0; j < MAX_WINDOWS_AMOUNT; j++)
                {
                    SetMaterialProperties(i, j, Vector3.zero, Vector3.zero, Vector3.zero, 0);
                }
            }
        }

        private void Update()
        {
            if (windowsObjs.Count == 0) return;

            // Pass all windows to the wall shader.
            for (int i = 0; i < renderer.materials.Length; i++)
            {
                for(int j = 0; j < windowsObjs.Count; j++)
                {
                    if (j >= windowsObjs.Count) break;

                    Transform window = windowsObjs[j].transform;
                    // A window whose parent object is inactive, or which is flagged hidden, keeps
                    // its slot but gets zeros, so later indices stay aligned with the list.
                    if (!window.parent.gameObject.activeSelf || windowsObjs[j].isHidden)
                    {
                        SetMaterialProperties(i, j, Vector3.zero, Vector3.zero, Vector3.zero, 0);
                        continue;
                    }

                    // World-size bounds are the window bounds times the parent scale, each made
                    // positive per axis, so a mirrored parent still gives positive extents; e.g.
                    // bounds (0.5, 1, 0.05) and parent scale (-2, 1, 1) give (1, 1, 0.05).
                    float boundX = Mathf.Abs(windowsObjs[j].windowBounds.x) * Mathf.Abs(window.parent.localScale.x);
                    float boundY = Mathf.Abs(windowsObjs[j].windowBounds.y) * Mathf.Abs(window.parent.localScale.y);
                    float boundZ = Mathf.Abs(windowsObjs[j].windowBounds.z) * Mathf.Abs(window.parent.localScale.z);

                    // Rotation is sent negated; an eulerAngles.z of 180 becomes -180 and is
                    // collapsed to 0.
                    Vector3 rotation = -window.eulerAngles;
                    if (Mathf.Approximately(rotation.z, -180))
                        rotation.z = 0;

                    SetMaterialProperties(
                        i,
                        j,
                        window.position + windowsObjs[j].windowOffset,
                        new Vector3(boundX, boundY, boundZ),
                        rotation,
                        (int)windowsObjs[j].windowType);
                }
            }
        }

        /// <summary>
        /// Sets the given material property values based on the given index.
        /// </summary>
        /// <param name="i">Renderer index.</param>
        /// <param name="j">Index of the property.</param>
        /// <param name="position">Position of the window on the world space.</param>
        /// <param name="bounds">Boundaries of the window on the world space.</param>
        /// <param name="rotation">Rotation of the window on the world space.</param>
        private void SetMaterialProperties(int i, int j, Vector3 position, Vector3 bounds, Vector3 rotation, int windowType)
        {
            renderer.materials[i].SetVector(WINDOW_POSITION_PROPERTY + j.ToString(), position);
            renderer.materials[i].SetVector(WINDOW_BOUNDS_PROPERTY + j.ToString(), bounds);
            renderer.materials[i].SetVector(WINDOW_ROTATION_PROPERTY + j.ToString(), rotation);
            renderer.materials[i].SetFloat(WINDOW_TYPE_PROPERTY + j.ToString(), windowType);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (windowsObjs.Count == MAX_WINDOWS_AMOUNT) return;

            if (!other.TryGetComponent(out Window window)) return;

            if (windowsObjs.Contains(window)) return;

            AddWindow(window);
        }

        private void OnTriggerExit(Collider other)
        {
            if (!other.TryGetComponent(out Window window))
                return;

            RemoveWindow(window);
        }

        private void RemoveWindow(Window window)
        {
            if (!windowsObjs.Contains(window)) return;

            window.OnWindowDestroyed -= RemoveWindow;

            windowsObjs.Remove(window);

            // Sometimes window gets destroyed on the scene unload before renderer gets destroyed.
            if (renderer == null)
                return;

            for (int i = 0; i < renderer.materials.Length; i++)
            {
                // After Remove the list is one shorter, so slot Count is the one no window maps to
                // any more; zeroing it stops the shader drawing the old last window there.
                SetMaterialProperties(i, windowsObjs.Count, Vector3.zero, Vector3.zero, Vector3.zero, 0);
            }
        }

        private void AddWindow(Window window)
        {
            if (windowsObjs.Contains(window)) return;

            windowsObjs.Add(window);

            // Subscribe to event to handle windows parent destruction (e.g. furniture that was placed on the wall).
            window.OnWindowDestroyed += RemoveWindow;
        }

        private void OnDestroy()
        {
            RoomCreationManager.OnRoomGenerated -= ClearWindowsOnRoomResize;
        }
    }
}
