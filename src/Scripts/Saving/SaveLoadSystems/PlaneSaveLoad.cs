/*
 * Saves and restores the color of the plane's renderer material, and falls back to a default color
 * when a load brings no plane data. Load sets _planeColorSet; when SaveManager.OnGameLoaded fires,
 * the default is applied only if that flag is unset, and the flag is then cleared for the next
 * load.
 */
using System;
using Saving.SaveFiles;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class PlaneSaveLoad : MonoBehaviour, ISavable
    {
        public Type SaveDataType => typeof(PlaneSave);
        
        [SerializeField] private GameObject plane;
        [SerializeField] private Color defaultPlaneColor;
        
        private Renderer _planeRenderer;
        /// <summary>
        /// True from a Load that applied a saved color until the next OnGameLoaded.
        /// </summary>
        private bool _planeColorSet;

        private void Awake()
        {
            _planeRenderer = plane.GetComponent<Renderer>();
            SaveManager.OnGameLoaded += ApplyDefaultPlaneColor;
        }
        
        public void Load(object data)
        {
            if (data == null)
                return;

            PlaneSave save = (PlaneSave)data;
            // Alpha isn't restored, because the three-component Color sets it to 1.
            Color color = new(save.planeColor.r, save.planeColor.g, save.planeColor.b);
            _planeRenderer.material.color = color;
            _planeColorSet = true;
        }

        private void ApplyDefaultPlaneColor()
        {
            // This relies on Load running before OnGameLoaded fires; otherwise the default would
            // overwrite the saved color.
            if (!_planeColorSet)
                _planeRenderer.material.color = defaultPlaneColor;

            _planeColorSet = false;
        }

        public object Save()
        {
            PlaneSave planeSave = new PlaneSave();
            Color planeColor = _planeRenderer.material.color;
            planeSave.planeColor = new ColorSavable(planeColor.r, planeColor.g, planeColor.b, planeColor.a);
            return planeSave;
        }
        
        private void OnDestroy()
        {
            SaveManager.OnGameLoaded -= ApplyDefaultPlaneColor;
        }
    }
}
