/*
 * When the FurniturePiece hovers over a new layer other than WallSurface, resets the placement
 * rotation through PlacingObjects. It then levels the object by zeroing its x rotation while
 * keeping y and z.
 */
using Furniture;
using Placing;
using UnityEngine;

namespace Other
{
    [RequireComponent(typeof(FurniturePiece))]
    public class ObjectRotationResetOnSurfaceChanged : MonoBehaviour
    {
        private FurniturePiece _furniturePiece;

        private void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            _furniturePiece.OnHoveringLayerChanged += ResetRotation;
        }

        private void ResetRotation(int layer)
        {
            if (layer == LayerMask.NameToLayer("WallSurface"))
            {
                return;
            }

            PlacingObjects.instance.ResetPreviousRotation();
            Vector3 currentRotation = transform.localEulerAngles;
            // Example: local euler angles of (90, 45, 0) become (0, 45, 0). Hovering over a wall
            // leaves the rotation as it was.
            transform.localRotation = Quaternion.Euler(new Vector3(0, currentRotation.y, currentRotation.z));
        }
    }

}
