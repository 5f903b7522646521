/*
 * Each frame, shows a red block mesh while the first material of the parent renderer has the same
 * colour as redMaterial, and hides it otherwise.
 */
using UnityEngine;

namespace Other.Decals
{
    public class DecalCantPlace : MonoBehaviour
    {
        [SerializeField] private Renderer parentRenderer;
        [SerializeField] private MeshRenderer redBlockRenderer;

        [SerializeField] private Material redMaterial;

        private void Update()
        {
            // Compares colours only, not material identity, so any first material with that colour
            // turns the block on.
            if (parentRenderer.materials[0].color == redMaterial.color)
            {
                Debug.Log("SSSS");
                redBlockRenderer.enabled = true;
            }
            else
            {
                redBlockRenderer.enabled = false;
            }
        }
    }
}
