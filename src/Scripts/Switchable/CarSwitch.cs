/*
 * Switches a car's effects on and off together: engine audio, visual effects, emissive material
 * slots and extra light objects. The engine volume is not set directly. Coroutines fade
 * _targetVolume, and Update applies it each frame scaled by the global effects volume. Turning on
 * waits DELAY_BEFORE_ENGINE_WORK seconds and then fades up to the work sound's minimum volume over
 * ENGINE_FADE_DURATION. Turning off stops every running coroutine, including a pending start, and
 * fades to zero.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using UnityEngine;
using UnityEngine.VFX;

namespace GeneralSystems.Switchable
{
    public class CarSwitch : MonoBehaviour, ISwitchable
    {
        /// <summary>
        /// Indexes into the FurniturePiece materials whose _EMISSION keyword follows the on state.
        /// </summary>
        [SerializeField] private List<int> lightIndexes = new List<int>();
        [SerializeField] private List<GameObject> lightObjects = new List<GameObject>();

        private const float ENGINE_FADE_DURATION = 0.5f;
        private const float DELAY_BEFORE_ENGINE_WORK = 0.5f;

        [Header("SFX")]
        [SerializeField] private AudioSource engineSource;
        [SerializeField] private AudioClipType engineStartType;
        [SerializeField] private AudioClipData engineWorkSound;
        
        [Header("Light")]
        [SerializeField] private Renderer carRenderer;

        [Header("VFX")]
        [SerializeField] private List<VisualEffect> vfx;

        private Furniture.FurniturePiece _furniturePiece;

        /// <summary>
        /// Unscaled engine level written only by the fade coroutine; Update multiplies it by the
        /// effects volume each frame.
        /// </summary>
        private float _targetVolume;

        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        private void Awake()
        {
            _furniturePiece = GetComponent<Furniture.FurniturePiece>();
        }

        /// <summary>
        /// The engine source object is shown and hidden together with this component.
        /// </summary>
        private void OnEnable()
        {
            engineSource.gameObject.SetActive(true);
        }

        private void OnDisable()
        {
            engineSource.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only this path plays the start sound; TurnOn and TurnOff change the effects without
        /// touching ActiveState or playing it.
        /// </summary>
        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;

            if (ActiveState)
            {
                TurnOn();
                AudioManager.instance.PlaySound(engineStartType);
            }
            else
            {
                TurnOff();   
            }
        }

        public void TurnOn()
        {
            EnableEngine();
            EnableVfx();
            EnableLight();
        }

        public void TurnOff()
        {
            DisableEngine();
            DisableVfx();
            DisableLight();
        }

        private void Update()
        {
            engineSource.volume = _targetVolume * AudioManager.instance.EffectsVolume;
        }

        private void EnableEngine()
        {
            StartCoroutine(DelayEngineStart());
        }

        private void DisableEngine()
        {
            // Stopping first cancels a start that is still waiting or fading, so the fade to zero
            // is the only coroutine writing the volume.
            StopAllCoroutines();
            StartCoroutine(LerpEngineVolume(0));
        }

        private IEnumerator DelayEngineStart()
        {
            yield return new WaitForSeconds(DELAY_BEFORE_ENGINE_WORK);
            StartCoroutine(LerpEngineVolume(engineWorkSound.minVolume));
        }

        private IEnumerator LerpEngineVolume(float targetVolume)
        {
            // Fading starts from the current level, so an interrupted fade continues from where it
            // was instead of jumping.
            float startVolume = _targetVolume;
            float elapsedTime = 0;

            while (elapsedTime < ENGINE_FADE_DURATION)
            {
                elapsedTime += Time.deltaTime;
                // Example: fading from 0 towards 0.8 with 0.25 s elapsed gives Lerp at 0.5, so
                // 0.4.
                _targetVolume = Mathf.Lerp(startVolume, targetVolume, elapsedTime / ENGINE_FADE_DURATION);
                
                yield return null;
            }

            // Snaps to the exact target, since the last step can overshoot the duration and the
            // loop then exits.
            _targetVolume = targetVolume;
        }

        private void EnableLight()
        {
            foreach (int i in lightIndexes)
            {
                _furniturePiece.materials[i].EnableKeyword("_EMISSION");
            }

            foreach (GameObject go in lightObjects)
            {
                go.SetActive(true);
            }
        }

        private void DisableLight()
        {
            foreach (int i in lightIndexes)
            {
                _furniturePiece.materials[i].DisableKeyword("_EMISSION");
            }
            
            foreach (GameObject go in lightObjects)
            {
                go.SetActive(false);
            }
        }
        
        private void EnableVfx()
        {
            foreach (VisualEffect effect in vfx)
            {
                effect.Play();
            }
        }
        
        private void DisableVfx()
        {
            foreach (VisualEffect effect in vfx)
            {
                effect.Stop();
            }
        }
    }
}
