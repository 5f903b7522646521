/*
 * Switches a candle on and off by toggling emission on one material of the furniture piece and
 * activating or deactivating a child light. Each frame, that material's emission color is copied
 * from the renderer onto the light and onto a separate flame renderer. Like EmissionLight, it
 * flips the light's yaw when the piece is mirrored.
 */
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class CandleLightSwitch : MonoBehaviour, ISwitchable
    {
        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
        private Light _lightSource;

        /// <summary>
        /// Used with both FurniturePiece.materials and the renderer's materials, so it must be
        /// valid in both arrays.
        /// </summary>
        [SerializeField] private int index;

        [SerializeField] private Renderer candleFireRenderer;

        private Furniture.FurniturePiece _furniturePiece;

        private Renderer _renderer;

        private void Awake()
        {
            _furniturePiece = GetComponent<Furniture.FurniturePiece>();
            _furniturePiece.OnMirrored += MirrorLight;
            _renderer = GetComponent<Renderer>();
            // ActiveState starts false, so the first SwitchActiveState call turns the candle on.
            DisableOnSelect = true;
        }

        private void OnEnable()
        {
            // The light's active state is left as is here; only TurnOn and TurnOff change it.
            if (transform.childCount <= 0) return;

            _lightSource = transform.GetChild(0).GetComponent<Light>();
        }

        private void Update()
        {
            if (_lightSource != null)
            {
                _lightSource.color = _renderer.materials[index].GetColor(EmissionColor);
            }

            if (candleFireRenderer != null)
            {
                // The flame gets the color both as its base color and as its own _EmissionColor.
                candleFireRenderer.material.color = _renderer.materials[index].GetColor(EmissionColor);
                candleFireRenderer.material.SetColor(EmissionColor, _renderer.materials[index].GetColor(EmissionColor));
            }
        }

        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;

            if (ActiveState)
            {
                TurnOn();
                return;
            }

            TurnOff();
        }

        public void TurnOff()
        {
            if (_furniturePiece != null)
            {
                // Only the keyword is disabled; the emission color set by TurnOn stays on the
                // material.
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
            // Emission is three times the base color, e.g. a base of (0.3, 0.2, 0.1) gives (0.9,
            // 0.6, 0.3); channels may exceed 1.
            _furniturePiece.materials[index].SetColor(EmissionColor, _furniturePiece.materials[index].color * 3);

            if (_lightSource != null)
            {
                _lightSource.gameObject.SetActive(true);
            }
        }

        private void MirrorLight()
        {
            if (_lightSource == null) return;

            var currentRotation = _lightSource.transform.localEulerAngles;
            var newRotation = new Vector3(currentRotation.x, -currentRotation.y, currentRotation.z);
            _lightSource.transform.localRotation = Quaternion.Euler(newRotation);
        }

        private void OnDestroy()
        {
            _furniturePiece.OnMirrored -= MirrorLight;
        }
    }
}
