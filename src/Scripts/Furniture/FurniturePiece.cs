/*
 * Runtime state for a placed furniture object: hovering layer, mirrored and hidden flags, child
 * objects and the renderer's materials. Hiding replaces every material with a translucent copy of
 * a shared transparent material and deactivates surface children, recursing into child pieces;
 * unhiding restores the saved materials. Awake must run first, since it caches the renderer and
 * subscribes to the hide-tall-objects setting, which unhides the piece when turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.MainMenu.Settings;
using UnityEngine;
using UnityEngine.Animations;

namespace Furniture
{
    public class FurniturePiece : MonoBehaviour
    {
        [HideInInspector] public string type;
        public event Action<int> OnHoveringLayerChanged;
        public event Action OnMirrored;
        public event Action OnPlaced;
        public Material[] materials = Array.Empty<Material>();
        private Material[] _transparentMaterials = Array.Empty<Material>();
        public List<GameObject> childObjects = new List<GameObject>();
        public Vector3 parentOffset = Vector3.zero;
        public ParentConstraint constraint;
        public bool collisionActive = true;
        public bool isLoaded = false;
        public bool isHidden = false;
        [HideInInspector] public bool objectSelected = false;
        public bool isHovering = false;
        private Renderer _renderer;
        private const float HIDDEN_OBJECT_OPACITY = 0.1f;
        public Vector3 lastForward = Vector3.negativeInfinity;
        private int _childCount;
        private int _currentHoveringLayer;
        public bool isMirrored = false;
        /// <summary>
        /// Layer numbers of surface children switched by SetChildrenActive.
        /// </summary>
        private const int ADDITIONAL_SURFACE = 10;
        private const int FLOOR_SURFACE = 7;

        public int CurrentHoveringLayer
        {
            get => _currentHoveringLayer;
            set
            {
                // The event fires only on an actual change, so assigning the same layer twice
                // raises it once.
                if (_currentHoveringLayer == value) return;
                _currentHoveringLayer = value;
                OnHoveringLayerChanged?.Invoke(_currentHoveringLayer);
            }
        }

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();
            materials = _renderer.materials;
            _childCount = transform.childCount;
            GeneralSettings.OnHideTallObjectsPressed += InvokeUnHideObject;
        }

        public void HideObject()
        {
            // Nothing is hidden while the piece is selected or hovered, or while the setting is
            // off.
            if (objectSelected || !GeneralSettings.hideTallObjects || isHovering) return;
            SetChildrenActive(false);
            // The visible materials are saved here for UnHideObject to put back.
            materials = _renderer.materials;
            _transparentMaterials = new Material[materials.Length];

            for (int i = 0; i < materials.Length; i++)
            {
                _transparentMaterials[i] = new Material(GeneralSystems.Storage.instance.transparentMaterial);
                // Only materials with a _Color property pass on their RGB at 0.1 alpha; others
                // keep the transparent material's own color.
                if (materials[i].HasColor("_Color"))
                {
                    Color color = materials[i].color;
                    _transparentMaterials[i].color =
                        new Color(color.r, color.g, color.b, HIDDEN_OBJECT_OPACITY); 
                }
            }

            // Null children, children without a FurniturePiece and pieces already hidden are
            // skipped.
            foreach (FurniturePiece piece in childObjects
                .Where(child => child != null)
                .Select(child => child.TryGetComponent(out FurniturePiece piece) ? piece : null)
                .Where(piece => piece != null && !piece.isHidden)
            )
            {
                piece.HideObject();
            }

            _renderer.materials = _transparentMaterials;
            isHidden = true;
        }

        public void OnObjectPlaced()
        {
            OnPlaced?.Invoke();
        }

        /// <summary>
        /// Turning the setting on does nothing here; turning it off unhides the piece.
        /// </summary>
        private void InvokeUnHideObject(bool isOn)
        {
            if (!isOn) UnHideObject();
        }

        public void MirrorObject()
        {
            // The event fires before the flag toggles, so listeners still see the previous
            // isMirrored value.
            OnMirrored?.Invoke();
            isMirrored = !isMirrored;
        }

        public void UnHideObject()
        {
            // Surface children are reactivated even when the early return below skips restoring
            // materials.
            SetChildrenActive(true);
            if (objectSelected || !GeneralSettings.hideTallObjects) return;
            // An empty saved array leaves the renderer's current materials in place.
            if (materials.Length > 0) _renderer.materials = materials;
            foreach (FurniturePiece piece in childObjects
                .Where(child => child != null)
                .Select(child => child.TryGetComponent(out FurniturePiece piece) ? piece : null)
                .Where(piece => piece != null)) 
            {
                piece.UnHideObject();
            }

            isHidden = false;
        }

        public void SetChildrenActive(bool activeState)
        {
            SetChildrenActiveRecursive(transform, activeState);
        }

        private void SetChildrenActiveRecursive(Transform parent, bool activeState)
        {
            // Every descendant is visited, but only those on layer 7 or 10 are switched; children
            // of an inactive object are still toggled.
            foreach (Transform child in parent)
            {
                int childLayerNumber = child.gameObject.layer;
                if (childLayerNumber == ADDITIONAL_SURFACE || childLayerNumber == FLOOR_SURFACE)
                {
                    child.gameObject.SetActive(activeState);
                }

                SetChildrenActiveRecursive(child, activeState);
            }
        }

        private void OnDestroy()
        {
            // Removes the handler from the static settings event so it no longer calls into this
            // destroyed piece.
            GeneralSettings.OnHideTallObjectsPressed -= InvokeUnHideObject;
        }
    }
}
