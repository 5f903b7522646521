/*
 * Drives the glow of several material slots and several serialized lights as one lamp. Pieces that
 * were not loaded can be switched on one frame after Start when activeByDefault is set. TurnOn
 * enables _EMISSION on every listed slot with a colour three times its base, and shows every
 * light. Update pairs lightSources[i] with indexes[i] and copies that slot's emission colour to
 * the light each frame. Mirroring negates each light's local yaw.
 */
using System.Collections;
using System.Collections.Generic;
using Furniture;
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class EmissionLightWithSwitchAlwaysOnList : MonoBehaviour, ISwitchable
    {
        [SerializeField] private List<Light> lightSources = new List<Light>();
        /// <summary>
        /// Material slot indexes; Update needs at least as many entries as lightSources, since it
        /// reads indexes[i] for each light.
        /// </summary>
        [SerializeField] private List<int> indexes;

        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

        private Renderer _renderer;

        private FurniturePiece _furniturePiece;

        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }
        public bool activeByDefault;
        public bool disableOnSelect;

        private bool _isMirrored;

        private void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            _furniturePiece.OnMirrored += MirrorLight;
            _renderer = GetComponent<Renderer>();
            DisableOnSelect = disableOnSelect;
        }
        
        /// <summary>
        /// The one-frame wait lets other scripts set isLoaded first, so loaded pieces are not
        /// forced on.
        /// </summary>
        private IEnumerator Start()
        {
            yield return null;
            if (!_furniturePiece.isLoaded && activeByDefault)
            {
                ActiveState = true;
                TurnOn();
            }
        }

        private void Update()
        {
            if (lightSources.Count == 0)
            {
                return;
            }
            
            for (int i = 0; i < lightSources.Count; i++)
            {
                // Example: lights [A, B] with indexes [3, 5] give A the emission colour of slot 3
                // and B that of slot 5.
                lightSources[i].color = _renderer.materials[indexes[i]].GetColor(EmissionColor);
            }
        }

        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;

            if (ActiveState)
            {
                TurnOn();
            }
            else
            {
                TurnOff();
            }
        }

        public void TurnOff()
        {
            // With no FurniturePiece, neither the materials nor the lights are turned off.
            if (_furniturePiece == null)
            {
                return;
            }

            foreach (int i in indexes)
            {
                _furniturePiece.materials[i].DisableKeyword("_EMISSION");   
            }
            

            if (lightSources.Count == 0)
            {
                return;
            }

            foreach (Light light in lightSources)
            {
                light.gameObject.SetActive(false);
            }
        }

        public void TurnOn()
        {
            foreach (int i in indexes)
            {
                _furniturePiece.materials[i].EnableKeyword("_EMISSION");
                // Each slot gets its own base colour times 3 on all four channels as its emission
                // colour.
                _furniturePiece.materials[i].SetColor(EmissionColor, _furniturePiece.materials[i].color * 3);
            }

            if (lightSources.Count == 0)
            {
                return;
            }
            
            foreach (Light light in lightSources)
            {
                light.gameObject.SetActive(true);
            }
        }

        private void MirrorLight()
        {
            if (lightSources.Count == 0)
            {
                return;
            }

            foreach (Light light in lightSources)
            {
                // Each light is mirrored on its own, for example a yaw of 45 degrees becomes -45.
                Vector3 euler = light.transform.localEulerAngles;
                Vector3 mirrored = new Vector3(euler.x, -euler.y, euler.z);
                light.transform.localRotation = Quaternion.Euler(mirrored);
            }
        }

        private void OnDestroy()
        {
            _furniturePiece.OnMirrored -= MirrorLight;
        }
    }
}
