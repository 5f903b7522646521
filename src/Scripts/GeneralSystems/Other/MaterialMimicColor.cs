/*
 * Copies the colour of one material slot onto another slot of the same renderer every frame, so
 * the mimic slot always shows the reference slot's current colour.
 */
using UnityEngine;

namespace Other
{
    public class MaterialMimicColor : MonoBehaviour
    {
        [SerializeField] private int referenceMaterialIndex;
        [SerializeField] private int mimicMaterialIndex;

        private Material _referenceMaterial;
        private Material _mimicMaterial;
        
        private void Awake()
        {
            Renderer parentRenderer = GetComponent<Renderer>();
            // Renderer.materials gives this renderer its own material instances, so these colour
            // changes don't touch shared assets. Both indices must be within the renderer's slot
            // count.
            _referenceMaterial = parentRenderer.materials[referenceMaterialIndex];
            _mimicMaterial = parentRenderer.materials[mimicMaterialIndex];
        }

        private void Update() => _mimicMaterial.color = _referenceMaterial.color;
    }
}
