/*
 * Orients a decal and resizes its box collider for either wall or non-wall placement. On Awake it
 * checks for nearby colliders in layerMask to choose the starting orientation. After that it
 * follows the FurniturePiece's hovering-layer changes: the WallSurface layer gives the wall setup,
 * and any other layer gives the default one.
 */
using Furniture;
using UnityEngine;

namespace Other.Decals
{
    [RequireComponent(typeof(FurniturePiece))]
    public class DecalRotator : MonoBehaviour
    {
        [SerializeField] private Transform decal;
        [SerializeField] private BoxCollider boxCollider;
        private FurniturePiece _furniturePiece;
        
        /// <summary>
        /// Wall orientation; the default orientation adds a 90 degree turn about x.
        /// </summary>
        private Vector3 _decalWallRotation = new Vector3(0, -90, 0);
        
        private Vector3 _decalDefaultRotation = new Vector3(90, -90, 0);
        /// <summary>
        /// The collider is thin along y off a wall and thin along x on a wall. The thin axis is ten
        /// times smaller than the other two, 0.00025 against 0.0025.
        /// </summary>
        private Vector3 _defaultColliderSize = new Vector3(0.0025f, 0.00025f, 0.0025f);
        private Vector3 _wallColliderSize = new Vector3(0.00025f, 0.0025f, 0.0025f);

        [SerializeField] private LayerMask layerMask;
        
        private void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            _furniturePiece.OnHoveringLayerChanged += ChangeDecalRotation;
            
            // Any collider from layerMask within 0.02 units counts as a wall at start; none means
            // the default setup.
            Collider[] detectedColliders = Physics.OverlapSphere(transform.position, 0.02f, layerMask);

            if (detectedColliders.Length == 0)
            {
                // Layer 0 stands for "no wall" here. Any value other than the WallSurface layer
                // index leads to the default branch.
                ChangeDecalRotation(0);
            }
            else
            {
                ChangeDecalRotation(LayerMask.NameToLayer("WallSurface"));
            }
        }

        private void ChangeDecalRotation(int layer)
        {
            // Looks up the layer index by name on each call.
            if (layer == LayerMask.NameToLayer("WallSurface"))
            {
                decal.localRotation = Quaternion.Euler(_decalWallRotation);
                boxCollider.size = _wallColliderSize;
            }
            else
            {
                decal.localRotation = Quaternion.Euler(_decalDefaultRotation);
                boxCollider.size = _defaultColliderSize;
            }
        }

        private void OnDestroy()
        {
            _furniturePiece.OnHoveringLayerChanged -= ChangeDecalRotation;
        }
    }
}
