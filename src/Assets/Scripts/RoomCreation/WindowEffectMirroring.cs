/*
 * Mirrors the rain and snow effects whenever the FurniturePiece on this object raises OnMirrored,
 * by negating each effect's local X angle and keeping Y and Z. Each mirror call negates X again,
 * so two calls bring the effects back.
 */
using Furniture;
using UnityEngine;

namespace RoomCreation
{
    /// <summary>
    /// Class that flips vertical angle of the window rain/snow effect
    /// in case the window was flipped vertically.
    /// </summary>
    public class WindowEffectMirroring : MonoBehaviour
    {
        private FurniturePiece _furniturePiece;

        [SerializeField]
        private GameObject rainEffect;
        [SerializeField]
        private GameObject snowEffect;

        private void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            // Subscribed here and removed in OnDestroy so the piece does not call into a destroyed
            // component.
            _furniturePiece.OnMirrored += MirrorEffects;
        }

        /// <summary>
        /// Flips the vertical angle of the rain/snow effect.
        /// </summary>
        private void MirrorEffects()
        {
            // Both effects must be assigned; if either is missing, neither is flipped.
            if (rainEffect == null || snowEffect == null) return;
            
            Vector3 snowLocalEulerAngles = snowEffect.transform.localEulerAngles;
            // Only pitch is negated; a local X of 30 becomes -30, and 330 becomes -330, the same
            // angle as 30.
            Vector3 newSnowLocalEulerAngles = new Vector3(
                -snowLocalEulerAngles.x,
                snowLocalEulerAngles.y,
                snowLocalEulerAngles.z);

            Vector3 rainLocalEulerAngles = rainEffect.transform.localEulerAngles;
            Vector3 newRainLocalEulerAngles = new Vector3(
                -rainLocalEulerAngles.x,
                rainLocalEulerAngles.y,
                rainLocalEulerAngles.z);

            snowEffect.transform.localRotation = Quaternion.Euler(newSnowLocalEulerAngles);
            rainEffect.transform.localRotation = Quaternion.Euler(newRainLocalEulerAngles);
        }

        private void OnDestroy()
        {
            _furniturePiece.OnMirrored -= MirrorEffects;
        }
    }
}
