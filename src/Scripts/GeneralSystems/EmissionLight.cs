/*
 * Keeps a child light's color matched to the emission color of one of this object's materials, and
 * flips that light's yaw when the furniture piece is mirrored. Awake subscribes to the piece's
 * mirror event, OnEnable finds and activates the first child's Light, and Update copies the color
 * each frame once a light exists.
 */
using UnityEngine;

namespace GeneralSystems
{
    public class EmissionLight : MonoBehaviour
    {
        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
        private Light _lightSource;

        private Furniture.FurniturePiece _furniturePiece;

        /// <summary>
        /// Index into the renderer's materials whose _EmissionColor drives the light; it must be
        /// within that array's bounds.
        /// </summary>
        [SerializeField] private int emissionMaterialIndex;

        private Material _emissionMaterial;

        private Renderer _renderer;

        private void Awake()
        {
            _furniturePiece = GetComponent<Furniture.FurniturePiece>();
            _furniturePiece.OnMirrored += MirrorLight;
        }

        private void OnEnable()
        {
            // With no children, _lightSource stays null, so Update and MirrorLight do nothing.
            if (transform.childCount <= 0) return;

            _lightSource = transform.GetChild(0).GetComponent<Light>();
            
            _lightSource.gameObject.SetActive(true);
        }

        private void Start()
        {
            _renderer = GetComponent<Renderer>();
        }

        private void Update()
        {
            if (_lightSource != null)
            {
                _lightSource.color = _renderer.materials[emissionMaterialIndex].GetColor(EmissionColor);
            }
        }

        private void MirrorLight()
        {
            if (_lightSource == null) return;

            var currentRotation = _lightSource.transform.localEulerAngles;
            // Negating the local Y angle mirrors the light's direction, e.g. a yaw of 30 becomes
            // -30.
            var newRotation = new Vector3(currentRotation.x, -currentRotation.y, currentRotation.z);
            _lightSource.transform.localRotation = Quaternion.Euler(newRotation);
        }

        private void OnDestroy()
        {
            _furniturePiece.OnMirrored -= MirrorLight;
        }
    }
}
