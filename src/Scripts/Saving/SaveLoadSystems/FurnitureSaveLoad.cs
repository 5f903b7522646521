/*
 * Saves every spawned furniture piece as parallel per-item lists and rebuilds them one item at a
 * time. Load drops items whose type isn't in storage or whose required DLC isn't installed, orders
 * the rest so that items placeable on the extra surface layer come last, and starts placement with
 * LoadNextItem. Each finished placement raises PlacingObjects.OnFurnitureElementLoaded, which
 * advances _currentIndex and places the next item until the queue is done, and then
 * OnFurnitureLoaded fires. The queue and index persist across calls and are cleared only when the
 * save slot changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Furniture;
using GeneralSystems.Switchable;
using Placing;
using PetsDLC;
using Saving.SaveFiles;
using Steamworks;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class FurnitureSaveLoad : MonoBehaviour, ISavable
    {
        /// <summary>
        /// Raised when every queued item has been placed, or when nothing was queued.
        /// </summary>
        public static event Action OnFurnitureLoaded;

        /// <summary>
        /// Items whose placeable surfaces contain every bit of this mask are queued after all other
        /// items.
        /// </summary>
        [SerializeField] private LayerMask additionalSurface;

        /// <summary>
        /// These hold indices into the save's lists, not furniture IDs; _mergedItems is _default
        /// followed by _additional, and placement follows that order.
        /// </summary>
        private readonly List<int> _additional = new();
        private readonly List<int> _default = new();
        private readonly List<int> _mergedItems = new();
        
        private FurnitureSave _save;
        /// <summary>
        /// Position in _mergedItems of the item being placed; TryLoadNextItem advances it after
        /// each placement completes.
        /// </summary>
        private int _currentIndex;
        
        public Type SaveDataType => typeof(FurnitureSave);
        
        private void Awake()
        {
            // All three subscriptions last for the component's lifetime and are removed in
            // OnDestroy.
            PlacingObjects.OnFurnitureElementLoaded += TryLoadNextItem;
            SaveManager.OnGameLoaded += InvokeLoadIfSaveIsEmpty;
            SaveManager.OnSaveSlotChanged += ResetCurrentIndex;
        }
        
        /// <summary>
        /// Handles loads where nothing was queued, such as Load returning early on null data, so
        /// listeners still receive OnFurnitureLoaded.
        /// </summary>
        private void InvokeLoadIfSaveIsEmpty()
        {
            if (_mergedItems.Count == 0)
                OnFurnitureLoaded?.Invoke();
        }
        
        /// <summary>
        /// Without this reset, a later Load would append to lists still holding the previous slot's
        /// indices and would resume from a stale index.
        /// </summary>
        private void ResetCurrentIndex()
        {
            _additional.Clear();
            _default.Clear();
            _mergedItems.Clear();
            _currentIndex = 0;
        }
        
        public void Load(object data)
        {
            if (data == null)
                return;

            // The save is kept in a field because placement continues later in event callbacks
            // that need the same data.
            _save = (FurnitureSave)data;

            for (int i = 0; i < _save.furnitureTypes.Count; i++)
            {
                if (!GeneralSystems.Storage.IsObjectInStorage(_save.furnitureTypes[i]))
                {
                    Debug.Log("Not in storage");
                    continue;
                }
                
                // A DLC-gated item is kept only if Steam reports its DLC as installed.
                if (GeneralSystems.Storage.GetObjectRequireDlc(_save.furnitureTypes[i]) && !SteamApps.BIsDlcInstalled((AppId_t)GeneralSystems.Storage.GetObjectDlcAppID(_save.furnitureTypes[i])))
                    continue;

                LayerMask requiredLayers = GeneralSystems.Storage.GetObjectPlaceableSurfaces(_save.furnitureTypes[i]);

                // The OR adds no new bits exactly when every additionalSurface bit is already in
                // requiredLayers. With required 0b0110 and additional 0b0100, the OR is 0b0110 and
                // the item goes to _additional. With additional 0b1000, the OR is 0b1110 and it
                // goes to _default.
                if ((requiredLayers | additionalSurface) == requiredLayers)
                    _additional.Add(i);
                else
                    _default.Add(i);
            }

            // Default items come first, so every item that needs the extra surface is placed after
            // all the others.
            _mergedItems.AddRange(_default);
            _mergedItems.AddRange(_additional);
            LoadNextItem();
        }
        
        private void TryLoadNextItem()
        {
            // With 3 queued items the index goes to 1, then 2, then 3; 3 equals the count, so the
            // event fires and loading ends.
            _currentIndex++;

            if (_currentIndex == _mergedItems.Count)
            {
                OnFurnitureLoaded?.Invoke();
                return;
            }
            
            LoadNextItem();
        }

        private void LoadNextItem()
        {
            // With nothing queued, the event fires here and the check below returns, since both
            // values are 0.
            if (_mergedItems.Count == 0)
                OnFurnitureLoaded?.Invoke();

            if (_currentIndex == _mergedItems.Count)
                return;

            // An empty list means the save has no such field, so fallbacks apply: scale 100 on
            // each axis, no wall rotation, animation 0, an empty image path, inactive, and
            // collisions on.
            Vector3 scale = _save.scales.Count == 0 ? Vector3.one * 100 : _save.scales[_mergedItems[_currentIndex]];
            Vector2 wallRotation = _save.wallRotations.Count == 0 ? Vector2.zero : _save.wallRotations[_mergedItems[_currentIndex]];

            List<Color> colors = _save.colors[_mergedItems[_currentIndex]].Select(colorSavable => new Color(colorSavable.r, colorSavable.g, colorSavable.b, colorSavable.a)).ToList();

            int animIndex = _save.animIndexes.Count == 0 ? 0 : _save.animIndexes[_mergedItems[_currentIndex]];
            string imagePath = _save.customImagePaths.Count == 0 ? "" : _save.customImagePaths[_mergedItems[_currentIndex]];
            bool activeState = _save.activeStates.Count != 0 && _save.activeStates[_mergedItems[_currentIndex]];
            bool collisionState = true;
            
            if (_save.collisionStates.Count != 0)
                collisionState = _save.collisionStates[_mergedItems[_currentIndex]];
            
            // Without saved mirror states, a negative X or Z scale marks the piece as mirrored;
            // (-100, 100, 100) counts, while Mathf.Sign(0) is 1, so a zero axis doesn't.
            bool isMirrored = Mathf.Sign(scale.x) == -1 || Mathf.Sign(scale.z) == -1;
            
            if (_save.mirrorStates.Count != 0)
                isMirrored = _save.mirrorStates[_mergedItems[_currentIndex]];

            // Types with a default prefab go through LoadObject and the others through
            // LoadObjectAsync. Either way, the chain continues only when OnFurnitureElementLoaded
            // is raised.
            GameObject defaultPrefab = GeneralSystems.Storage.GetObjectDefaultPrefab(_save.furnitureTypes[_mergedItems[_currentIndex]]);
            if (defaultPrefab != null)
            {
                PlacingObjects.instance.LoadObject(defaultPrefab,
                    _save.furnitureTypes[_mergedItems[_currentIndex]],
                    _save.positions[_mergedItems[_currentIndex]],
                    _save.rotations[_mergedItems[_currentIndex]],
                    scale,
                    wallRotation,
                    colors,
                    animIndex,
                    imagePath,
                    activeState,
                    collisionState,
                    _save.fetchedLightUpdate,
                    isMirrored
                );

                return;
            }

            PlacingObjects.instance.LoadObjectAsync(_save.furnitureTypes[_mergedItems[_currentIndex]],
                _save.positions[_mergedItems[_currentIndex]],
                _save.rotations[_mergedItems[_currentIndex]],
                scale,
                wallRotation,
                colors,
                animIndex,
                imagePath,
                activeState,
                collisionState,
                _save.fetchedLightUpdate,
                isMirrored);
        }

        /// <summary>
        /// Every list gets one entry per non-null piece, in the same order, which keeps the indices
        /// that Load uses aligned.
        /// </summary>
        public object Save()
        {
            FurnitureSave furnitureSave = new FurnitureSave();

            foreach (GameObject furniture in PlacingObjects.instance.SpawnedFurniture)
            {
                if (furniture == null)
                    continue;

                // The Y Euler angle is stored as the rotation, and X and Z go into wallRotations.
                Vector3 localRotation = furniture.transform.localEulerAngles;

                furnitureSave.positions.Add(furniture.transform.localPosition);
                furnitureSave.rotations.Add(localRotation.y);
                furnitureSave.scales.Add(furniture.transform.localScale);
                furnitureSave.wallRotations.Add(new Vector2(localRotation.x, localRotation.z));

                FurniturePiece piece = furniture.GetComponent<FurniturePiece>();
                furnitureSave.furnitureTypes.Add(piece.type);
                bool wasActive = false;

                // The on/off flag is stored first, the piece is switched off while its material
                // colors are copied, and at the end of the iteration it is switched back on only
                // if it was on.
                if (furniture.TryGetComponent(out ISwitchable switchable))
                {
                    furnitureSave.activeStates.Add(switchable.ActiveState);
                    wasActive = switchable.ActiveState;
                    switchable.TurnOff();
                }
                else
                {
                    furnitureSave.activeStates.Add(false);
                }

                Material[] materials = piece.materials;
                List<ColorSavable> colors = new List<ColorSavable>();
                
                foreach (Material material in materials)
                {
                    Color color = material.color;
                    colors.Add(new ColorSavable(color.r, color.g, color.b, color.a));
                }
                furnitureSave.colors.Add(colors);
                
                // Pieces without these components store 0 and an empty path, which match the
                // fallbacks Load uses.
                furnitureSave.animIndexes.Add(furniture.TryGetComponent(out PetsAnimationController petsAnimationController) ? petsAnimationController.CurrentAnimIndex : 0);
                furnitureSave.customImagePaths.Add(furniture.TryGetComponent(out ObjectsCustomization.CustomImageUpload customImageUpload) ? customImageUpload.CurrentImagePath : "");
                furnitureSave.collisionStates.Add(piece.collisionActive);
                // This is set inside the loop, so it stays false only when no furniture was saved.
                furnitureSave.fetchedLightUpdate = true;
                furnitureSave.mirrorStates.Add(piece.isMirrored);

                if (switchable != null && wasActive) switchable.TurnOn();
            }

            return furnitureSave;
        }

        private void OnDestroy()
        {
            PlacingObjects.OnFurnitureElementLoaded -= TryLoadNextItem;
            SaveManager.OnGameLoaded -= InvokeLoadIfSaveIsEmpty;
            SaveManager.OnSaveSlotChanged -= ResetCurrentIndex;
        }
    }
}
