/*
 * Maintains an isColliding flag for a furniture piece from trigger events, counting only colliders
 * on the chosen layers that are not among the piece's child objects. While the piece has collision
 * turned off or the global no-collision rule is set, events leave the flag unchanged.
 */
using System.Linq;
using Placing;
using UnityEngine;

namespace Furniture
{
    public class CollisionChecker : MonoBehaviour
    {
        public bool isColliding = false;
        public LayerMask collisionLayerMask;
        public FurniturePiece piece;

        private void OnTriggerEnter(Collider other)
        {
            if (CanCollide(other))
            {
                if (!piece.collisionActive || GlobalPlacingRules.GlobalNoCollision) return;
                isColliding = true;
            }
        }

        /// <summary>
        /// Exit clears the flag even if another qualifying collider still overlaps; that collider's
        /// next OnTriggerStay sets it again.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            if (CanCollide(other))
            {
                if (!piece.collisionActive || GlobalPlacingRules.GlobalNoCollision) return;
                isColliding = false;
            }
        }

        private void OnTriggerStay(Collider other)
        {
            if (CanCollide(other))
            {
                if (!piece.collisionActive || GlobalPlacingRules.GlobalNoCollision) return;
                isColliding = true;
            }
        }

        private bool CanCollide(Collider other)
        {
            GameObject otherObj = other.gameObject;
            // A mask of 8 (binary 1000) passes only layer 3, since 1 << 3 is 8.
            bool isOnCollisionLayer = (collisionLayerMask.value & (1 << otherObj.layer)) != 0;
            bool isNotChildObject = !piece.childObjects.Contains(otherObj);
            return isOnCollisionLayer && isNotChildObject;
        }
    }
}
