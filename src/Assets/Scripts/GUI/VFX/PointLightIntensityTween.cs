/*
 * Drives a Light's intensity each frame from Perlin noise. The noise sample is mapped onto the
 * range minIntensity to maxIntensity, so the light flickers smoothly instead of jumping at random.
 */
using UnityEngine;

namespace VFX
{
    [RequireComponent(typeof(Light))]
    public class PointLightIntensityTween : MonoBehaviour
    {
        public float minIntensity = 1f;
        public float maxIntensity = 2f;
        public float flickerSpeed = 1f;

        private float _randomOffset;
        private Light _light;

        private void Awake()
        {
            _light = GetComponent<Light>();
            // Picks a random starting point along the noise curve, so several lights using this
            // script don't flicker in step.
            _randomOffset = Random.Range(0f, 100f);
        }

        private void Update()
        {
            // Example: with min 1, max 2 and a noise sample of 0.5, the intensity is 1.5. Lerp
            // clamps the sample to 0..1, so the result stays inside the range. flickerSpeed sets
            // how fast the sample moves along the curve.
            float intensity = Mathf.Lerp(minIntensity, maxIntensity, Mathf.PerlinNoise(Time.time * flickerSpeed + _randomOffset, 0f));
            _light.intensity = intensity;
        }
    }

}
