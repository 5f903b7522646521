/*
 * Resizes a URP decal projector every frame to follow its parent's local scale, treating a parent
 * scale of 100 as the projector's original size. Depth stays at its original value.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace Other.Decals
{
    public class DecalsScaling : MonoBehaviour
    {
        [SerializeField] private DecalProjector decalProjector;
        
        private Transform _parent;
        /// <summary>
        /// Original projector size, captured once in Awake and used as the base for every later
        /// resize.
        /// </summary>
        private float _baseWidth;
        private float _baseHeight;
        private float _baseDepth;
        
        private void Awake()
        {
            _parent = transform.parent;

            _baseWidth = decalProjector.size.x;
            _baseHeight = decalProjector.size.y;
            _baseDepth = decalProjector.size.z;
        }

        private void Update()
        {
            // Example: a base width of 0.5 and a parent scale x of 200 give 0.5 * 2 = 1. This
            // requires a parent transform.
            float newWidth = _baseWidth * (_parent.localScale.x / 100);
            float newHeight = _baseHeight * (_parent.localScale.y/100);

            decalProjector.size = new Vector3(newWidth, newHeight, _baseDepth);
        }
    }
}
