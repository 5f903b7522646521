/*
 * Plays a visual effect where a placed object finishes its tween, scaled to that object's bounding
 * box, reusing a single effect instance.
 */
using UnityEngine;

namespace GeneralSystems
{
    public class ParticleManager : MonoBehaviour
    {
        [SerializeField] private UnityEngine.VFX.VisualEffect effect;
        private const float SIZE_DECREASE = 0.05f;
        private const float MAX_PARTICLES_SIZE = 0.5f;
        private const float MIN_PARTICLES_SIZE = 0.1f;

        private void Awake()
        {
            Placing.PlacingObjects.OnObjectTweenFinished += PlayParticle;
        }

        private void PlayParticle(Vector3 boundingBox, Vector3 position)
        {
            // Scale is the smallest box side minus 0.05, clamped to 0.1..0.5; a 1.2 x 0.3 x 0.8
            // box gives 0.25, while a 0.1 side gives 0.05, which clamps to 0.1.
            var newScale = Mathf.Min(Mathf.Min(boundingBox.x, boundingBox.y), boundingBox.z) - SIZE_DECREASE;
            
            newScale = Mathf.Clamp(newScale, MIN_PARTICLES_SIZE, MAX_PARTICLES_SIZE);

            var effectTransform = effect.transform;
            effectTransform.position = position;
            effectTransform.localScale = Vector3.one * newScale;
            
            effect.Play();
        }

        private void OnDestroy()
        {
            Placing.PlacingObjects.OnObjectTweenFinished -= PlayParticle;
        }
    }
}
