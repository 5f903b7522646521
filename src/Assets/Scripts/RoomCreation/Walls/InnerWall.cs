/*
 * Drives a wall with two paintable materials in renderer slots 1 and 2, with currentMaterials
 * holding two IDs. HoverWall and PaintWall both build copies from Storage, and when the wall is
 * inactive they divide each tiling Y by INACTIVE_SCALE_Y so the new material matches the shrunk
 * look. PaintWall also stores the unscaled tilings in _baseTiling1 and _baseTiling2 and refreshes
 * BufferWallMaterials for RemoveWallHover. SetWallActiveState toggles the top cap after
 * DELAY_BEFORE_CAP_TOGGLE and animates both tilings between their base Y and the reduced Y.
 */
using System.Collections;
using System.Collections.Generic;
using GeneralSystems;
using UnityEngine;

namespace RoomCreation.Walls
{
    /// <summary>
    /// Class that handles logic for inner walls
    /// </summary>
    public class InnerWall : BaseWall
    {
        private const float DELAY_BEFORE_CAP_TOGGLE = 0.15f;
        /// <summary>
        /// Divisor for tiling Y while the wall is inactive; a base Y of 3 becomes 0.3.
        /// </summary>
        private const float INACTIVE_SCALE_Y = 10;
        private const float TILING_LERP_DURATION = 0.35f;

        private static readonly int Tiling = Shader.PropertyToID("_Tiling");

        [SerializeField]
        private GameObject placeableSurface1;
        [SerializeField]
        private GameObject placeableSurface2;
        [SerializeField]
        private GameObject topCap;

        private Vector2 _baseTiling1;
        private Vector2 _baseTiling2;

        #region Overrides

        protected override void Awake()
        {
            base.Awake();
            currentMaterials.Add("1");
            currentMaterials.Add("1");
        }

        public override void HoverWall(List<string> materialIDs)
        {
            // Exactly two IDs are required, one per material slot; other counts are ignored.
            if (materialIDs.Count != currentMaterials.Count) return;

            // Captures what is shown now so that RemoveWallHover can restore it after the preview.
            BufferWallMaterials = rend.materials;

            Material newMainMaterial = new Material(Storage.GetWallMaterial(materialIDs[0]));
            Material newOtherMaterial = new Material(Storage.GetWallMaterial(materialIDs[1]));

            
            Vector2 baseTiling1 = newMainMaterial.GetVector(Tiling);
            Vector2 baseTiling2 = newOtherMaterial.GetVector(Tiling);

            // Without this, previewing on an inactive wall would show full tiling on a wall drawn
            // at reduced height.
            if (!IsActive)
            {
                Vector2 newTiling1 = new Vector2(baseTiling1.x, baseTiling1.y/ INACTIVE_SCALE_Y);
                newMainMaterial.SetVector(Tiling, newTiling1);

                Vector2 newTiling2 = new Vector2(baseTiling2.x, baseTiling2.y / INACTIVE_SCALE_Y);
                newOtherMaterial.SetVector(Tiling, newTiling2);
            }

            CurrentWallMaterials[1] = newMainMaterial;
            CurrentWallMaterials[2] = newOtherMaterial;

            rend.materials = CurrentWallMaterials;
        }

        public override void RemoveWallHover()
        {
            rend.materials = BufferWallMaterials;
        }

        public override void PaintWall(List<string> materialIDs, List<Color> colors, bool invokeEvent)
        {
            // Same two-ID rule as HoverWall; a mismatched list leaves the IDs and materials
            // untouched.
            if (materialIDs.Count != currentMaterials.Count) return;

            currentMaterials.Clear();
            currentMaterials.AddRange(materialIDs);
            
            Material newMainMaterial = new Material(Storage.GetWallMaterial(materialIDs[0]));
            newMainMaterial.color = colors[0];

            Material newOtherMaterial = new Material(Storage.GetWallMaterial(materialIDs[1]));
            newOtherMaterial.color = colors[1];

            // Stored unscaled, before the inactive division, so the lerps can return to the full
            // value when the wall becomes active.
            _baseTiling1 = newMainMaterial.GetVector(Tiling);
            _baseTiling2 = newOtherMaterial.GetVector(Tiling);

            if (!IsActive)
            {
                Vector2 newTiling1 = new Vector2(_baseTiling1.x, _baseTiling1.y / INACTIVE_SCALE_Y);
                newMainMaterial.SetVector(Tiling, newTiling1);

                Vector2 newTiling2 = new Vector2(_baseTiling2.x, _baseTiling2.y / INACTIVE_SCALE_Y);
                newOtherMaterial.SetVector(Tiling, newTiling2);
            }

            CurrentWallMaterials[1] = newMainMaterial;
            CurrentWallMaterials[2] = newOtherMaterial;

            rend.materials = CurrentWallMaterials;
            // Refreshing the buffer makes RemoveWallHover restore the painted materials rather
            // than the ones from before painting.
            BufferWallMaterials = rend.materials;

            if (invokeEvent)
                InvokeWallsPaintEvent();
        }

        public override List<Color> GetWallMaterialColors()
        {
            List<Color> colors = new List<Color>();

            colors.Add(rend.materials[1].color);
            colors.Add(rend.materials[2].color);

            return colors;
        }

        public override void SetWallActiveState(bool isActive)
        {
            base.SetWallActiveState(isActive);

            // Stops the cap toggle and both tiling lerps from an earlier call so they do not
            // overlap with the new ones.
            StopAllCoroutines();
            StartCoroutine(DelayedCapToggle(isActive));
            StartCoroutine(DelayedTilingLerp());
        }

        private IEnumerator DelayedTilingLerp()
        {
            yield return null;
            // Slot 1 and slot 2 each get their own lerp; with _baseTiling1.y of 5, the target is 5
            // when active and 0.5 when inactive.
            StartCoroutine(IsActive ? LerpMaterialTiling(_baseTiling1.y, _baseTiling1, 1) : LerpMaterialTiling(_baseTiling1.y / INACTIVE_SCALE_Y, _baseTiling1, 1));
            StartCoroutine(IsActive ? LerpMaterialTiling(_baseTiling2.y, _baseTiling2, 2) : LerpMaterialTiling(_baseTiling2.y / INACTIVE_SCALE_Y, _baseTiling2, 2));
        }

        private IEnumerator DelayedCapToggle(bool isActive)
        {
            yield return new WaitForSeconds(DELAY_BEFORE_CAP_TOGGLE);
            topCap.SetActive(isActive);
        }

        private void SetPlaceableSurfaceActive(bool isActive)
        {
            if (placeableSurface1 != null)
            {
                placeableSurface1.SetActive(isActive);
            }

            if (placeableSurface2 != null)
            {
                placeableSurface2.SetActive(isActive);
            }
        }

        /// <summary>
        /// baseTiling supplies the fixed X and materialIndex picks renderer slot 1 or 2; only Y is
        /// interpolated.
        /// </summary>
        private IEnumerator LerpMaterialTiling(float toTiling, Vector2 baseTiling, int materialIndex)
        {
            float timeElapsed = 0f;

            // Starts from the slot's current Y, so an interrupted animation continues from where
            // it stopped.
            float fromTiling = rend.materials[materialIndex].GetVector(Tiling).y;

            while (timeElapsed < TILING_LERP_DURATION)
            {
                // The fraction is elapsed time over 0.35 seconds; at 0.1 seconds it is about 0.29
                // of the way.
                float tilingY = Mathf.Lerp(fromTiling, toTiling, timeElapsed / TILING_LERP_DURATION);
                Vector2 newTiling = new Vector2(baseTiling.x, tilingY);

                rend.materials[materialIndex].SetVector(Tiling, newTiling);

                timeElapsed += Time.deltaTime;
                yield return null;
            }

            // Sets the exact target, since the loop exits before the fraction reaches 1.
            rend.materials[materialIndex].SetVector(Tiling, new Vector2(baseTiling.x, toTiling));
        }
        #endregion
    }
}
