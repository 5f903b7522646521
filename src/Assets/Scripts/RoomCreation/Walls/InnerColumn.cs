/*
 * Drives a column whose single paintable material sits in renderer slot 1, with currentMaterials
 * holding one ID. HoverWall swaps slot 1 for a previewed material and keeps the previous array in
 * BufferWallMaterials so RemoveWallHover can restore it. PaintWall commits a tinted copy and
 * records its tiling in _baseTiling. Changing the active state shows or hides the top cap after
 * 0.1 seconds and animates the tiling Y toward either the full base value or a tenth of it.
 */
using System.Collections;
using System.Collections.Generic;
using GeneralSystems;
using UnityEngine;

namespace RoomCreation.Walls
{
    /// <summary>
    /// Class that handles logic for inner columns
    /// </summary>
    public class InnerColumn : BaseWall
    {
        private const float TILING_LERP_DURATION = 0.35f;

        private static readonly int Tiling = Shader.PropertyToID("_Tiling");

        [SerializeField]
        private GameObject topCap;

        private Vector2 _baseTiling;

        #region Overrides

        protected override void Awake()
        {
            base.Awake();
            currentMaterials.Add("1");
        }

        public override void HoverWall(List<string> materialIDs)
        {
            // Only a list with exactly one ID is accepted; any other count leaves the column
            // unchanged.
            if (materialIDs.Count != currentMaterials.Count) return;

            // Saved before the swap so that RemoveWallHover can put back what was shown before the
            // preview.
            BufferWallMaterials = rend.materials;

            Material newMainMaterial = Storage.GetWallMaterial(materialIDs[0]);

            CurrentWallMaterials[1] = newMainMaterial;

            rend.materials = CurrentWallMaterials;
        }

        public override void RemoveWallHover()
        {
            rend.materials = BufferWallMaterials;
        }

        public override void PaintWall(List<string> materialIDs, List<Color> colors, bool invokeEvent)
        {
            if (materialIDs.Count != currentMaterials.Count) return;

            currentMaterials.Clear();
            currentMaterials.AddRange(materialIDs);
            
            // Painting tints a new copy, so the material returned by Storage keeps its own colour.
            Material newMainMaterial = new Material(Storage.GetWallMaterial(materialIDs[0]));
            newMainMaterial.color = colors[0];

            // Tiling of the fresh copy becomes the full-height target used by DelayedTilingLerp.
            _baseTiling = newMainMaterial.GetVector(Tiling);

            CurrentWallMaterials[1] = newMainMaterial;
            
            rend.materials = CurrentWallMaterials;
            // The buffer is refreshed so a later RemoveWallHover restores the painted state, not
            // the state from before painting.
            BufferWallMaterials = rend.materials;

            if (invokeEvent)
                InvokeWallsPaintEvent();
        }

        public override List<Color> GetWallMaterialColors()
        {
            List<Color> colors = new List<Color>();

            colors.Add(rend.materials[1].color);

            return colors;
        }

        public override void SetWallActiveState(bool isActive)
        {
            base.SetWallActiveState(isActive);

            // Cancels a pending cap toggle and any running lerps from an earlier call, so rapid
            // toggles do not leave two lerps writing the same tiling.
            StopAllCoroutines();
            StartCoroutine(DelayedCapToggle(isActive));
            StartCoroutine(DelayedTilingLerp());
        }

        private IEnumerator DelayedTilingLerp()
        {
            yield return null;
            // IsActive is read one frame later, so the state at that moment decides the target;
            // with _baseTiling.y of 4 the target is 4 when active and 0.4 when inactive.
            StartCoroutine(IsActive ? LerpMaterialTiling(_baseTiling.y) : LerpMaterialTiling(_baseTiling.y / 10f));
        }

        private IEnumerator DelayedCapToggle(bool isActive)
        {
            yield return new WaitForSeconds(0.1f);
            topCap.SetActive(isActive);
        }

        private IEnumerator LerpMaterialTiling(float toTiling)
        {
            float timeElapsed = 0f;

            // Starts from the current Y rather than the base, so an interrupted lerp continues
            // from where it stopped.
            float fromTiling = rend.materials[1].GetVector(Tiling).y;

            while (timeElapsed < TILING_LERP_DURATION)
            {
                // The fraction is elapsed time over 0.35 seconds; at 0.175 seconds, going from 0.4
                // to 4 gives 2.2.
                float tilingY = Mathf.Lerp(fromTiling, toTiling, timeElapsed / TILING_LERP_DURATION);
                Vector2 newTiling = new Vector2(_baseTiling.x, tilingY);

                rend.materials[1].SetVector(Tiling, newTiling);

                timeElapsed += Time.deltaTime;
                yield return null;
            }

            // The loop ends before the fraction reaches 1, so the exact target is set once at the
            // end.
            rend.materials[1].SetVector(Tiling, new Vector2(_baseTiling.x, toTiling));
        }
        #endregion
    }
}
