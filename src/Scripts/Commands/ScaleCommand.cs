/*
 * Undoable scale change that passes the target transform, a scale and a copied list of child
 * pieces to ScaleToolManager; the caller sets NewScale before Execute.
 */
using System.Collections.Generic;
using Furniture;
using Scaling;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class ScaleCommand : ICommand
    {
        private Transform _obj;
        private readonly Vector3 _oldScale;
        public Vector3 NewScale;
        private List<FurniturePiece> _childPieces;
        private Vector3 _objPosition;

        public ScaleCommand(Transform obj, Vector3 oldScale, List<FurniturePiece> childPieces)
        {
            _obj = obj;
            _oldScale = oldScale;
            // Copied so later edits to the caller's list do not change which pieces undo and redo
            // rescale.
            _childPieces = new List<FurniturePiece>(childPieces);
            _objPosition = _obj.position;
        }
        
        public void Execute()
        {
            ScaleToolManager.instance.ApplyScale(_obj, NewScale, _childPieces);
            _objPosition = _obj.position;
        }

        public void Undo()
        {
            ScaleToolManager.instance.ApplyScale(_obj, _oldScale, _childPieces);
        }

        public void DestroyCommand()
        {
        }
    }
}
