/*
 * Turns a lamp's glow on or off by enabling the _EMISSION keyword on one material slot and showing
 * or hiding the Light on its first child, if it has one. While a light is found, Update copies
 * that slot's emission colour from the renderer onto the light every frame. When the
 * FurniturePiece reports it was mirrored, the light's local yaw is negated so it points the
 * mirrored way.
 */
using Furniture;
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class EmissionLightOld : MonoBehaviour, ISwitchable
    {
        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
        private Light _lightSource;
        private Renderer _renderer;

        [SerializeField] private int index;

        private FurniturePiece _furniturePiece;

        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        private void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            _furniturePiece.OnMirrored += MirrorLight;
            _renderer = GetComponent<Renderer>();
            DisableOnSelect = true;
        }

        private void OnEnable()
        {
            // Without children the cached light is left as it was, so the light steps are skipped
            // only while it is null.
            if (transform.childCount <= 0)
            {
                return;
            }

            _lightSource = transform.GetChild(0).GetComponent<Light>();
        }

        private void Update()
        {
            if (_lightSource != null)
            {
                _lightSource.color = _renderer.materials[index].GetColor(EmissionColor);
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
            if (_furniturePiece != null)
            {
                _furniturePiece.materials[index].DisableKeyword("_EMISSION");
            }

            if (_lightSource != null)
            {
                _lightSource.gameObject.SetActive(false);  
            }
        }

        public void TurnOn()
        {
            _furniturePiece.materials[index].EnableKeyword("_EMISSION");
            // Emission is the base colour times 3 on all four channels, for example (0.2, 0.1,
            // 0.05, 1) becomes (0.6, 0.3, 0.15, 3).
            _furniturePiece.materials[index].SetColor(EmissionColor, _furniturePiece.materials[index].color * 3);
            
            if (_lightSource != null)
            {
                _lightSource.gameObject.SetActive(true);  
            }
        }
        
        private void MirrorLight()
        {
            if (_lightSource == null)
            {
                return;
            }

            Vector3 euler = _lightSource.transform.localEulerAngles;
            // Negating the Y angle mirrors the light, for example a local yaw of 30 degrees
            // becomes -30.
            Vector3 mirrored = new Vector3(euler.x, -euler.y, euler.z);
            _lightSource.transform.localRotation = Quaternion.Euler(mirrored);
        }

        private void OnDestroy()
        {
            _furniturePiece.OnMirrored -= MirrorLight;
        }
    }
}
