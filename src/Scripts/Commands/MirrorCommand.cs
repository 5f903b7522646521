/*
 * Mirrors furniture by scaling it along the axis factors stored for its type, then notifying the
 * piece. Undo repeats the same step, so it restores the scale exactly when each nonzero factor
 * squares to one, such as -1.
 */
using Furniture;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class MirrorCommand : ICommand
    {
        private GameObject _objectToMirror;

        public MirrorCommand(GameObject objectToMirror)
        {
            _objectToMirror = objectToMirror;
        }

        public void Execute()
        {
            MirrorObject();
        }

        public void Undo()
        {
            MirrorObject();
        }

        public void DestroyCommand()
        {
        }

        private void MirrorObject()
        {
            FurniturePiece piece = _objectToMirror.GetComponent<FurniturePiece>();
            string objName = piece.type;
            Vector3 currentScale = _objectToMirror.transform.localScale;
            Vector3 axis = Storage.GetMirrorAxis(objName);

            // A zero axis component leaves that axis unchanged: axis (-1, 0, 0) on scale (2, 1, 1)
            // gives (-2, 1, 1).
            float newX = axis.x == 0f ? currentScale.x : currentScale.x * axis.x;
            float newY = axis.y == 0f ? currentScale.y : currentScale.y * axis.y;
            float newZ = axis.z == 0f ? currentScale.z : currentScale.z * axis.z;

            _objectToMirror.transform.localScale = new Vector3(newX, newY, newZ);
            // The piece raises its mirrored event and toggles its flag after the scale is set.
            piece.MirrorObject();
        }
    }
}
