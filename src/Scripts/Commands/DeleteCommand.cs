/*
 * Deletes a furniture object by hiding it, not destroying it, so the deletion can be undone. At
 * construction it gathers the object and, recursively, every nested child listed in the
 * FurniturePiece childObjects lists, and it deactivates or reactivates that whole set. A parent
 * constraint link is removed from, or restored to, the source's child list. Undo places the object
 * again at the stored position and rotation. Real destruction happens only in DestroyCommand, and
 * only if the object is still hidden.
 */
using System.Collections.Generic;
using Furniture;
using Placing;
using UnityEngine;
using UnityEngine.Animations;

namespace GeneralSystems.Commands
{
    public class DeleteCommand : ICommand
    {
        private GameObject _objectToDelete;
        private Vector3 _objectPosition;
        private Vector3 _objectRotation;
        /// <summary>
        /// Filled once in the constructor, so children added or removed later are not hidden or
        /// restored by this command.
        /// </summary>
        private readonly List<GameObject> _objectWithChildren = new List<GameObject>();

        public DeleteCommand(GameObject objToDelete, Vector3 objectPosition, Vector3 objectRotation)
        {
            _objectToDelete = objToDelete;
            _objectPosition = objectPosition;
            _objectRotation = objectRotation;
            _objectWithChildren.Add(objToDelete);
            GetChildObjects(objToDelete);
        }
        
        /// <summary>
        /// The object passed in must have a FurniturePiece; the method recurses only into children
        /// that have one with a non-empty child list.
        /// </summary>
        private void GetChildObjects(GameObject obj)
        {
            foreach (GameObject child in obj.GetComponent<FurniturePiece>().childObjects)
            {
                _objectWithChildren.Add(child);

                if (child.TryGetComponent(out FurniturePiece childFp)  && childFp.childObjects.Count > 0)
                {
                    GetChildObjects(child);
                }
            }
        }

        private void ChangeObjectState(bool isActive)
        {
            foreach (GameObject go in _objectWithChildren)
            {
                go.SetActive(isActive);
            }

            if (isActive)
            {
                // Restoring re-places the object at the captured pose, then reapplies the
                // FurniturePiece materials to the renderer.
                PlacingObjects.instance.PlaceObjectFromCommand(_objectToDelete, _objectPosition, _objectRotation);
                _objectToDelete.GetComponent<Renderer>().materials = _objectToDelete.GetComponent<FurniturePiece>().materials;
            }
            else
            {
                Audio.AudioManager.instance.PlaySound(Audio.AudioClipType.Removing);
            }
        }

        public void Execute()
        {
            // Source 0 of the constraint is treated as the parent whose child list holds this
            // object.
            if (_objectToDelete.TryGetComponent(out ParentConstraint constraint))
            {
                constraint.GetSource(0).sourceTransform.GetComponent<FurniturePiece>().childObjects.Remove(_objectToDelete);
            }

            ChangeObjectState(false);
        }

        public void Undo()
        {
            if (_objectToDelete.TryGetComponent(out ParentConstraint constraint))
            {
                constraint.GetSource(0).sourceTransform.GetComponent<FurniturePiece>().childObjects.Add(_objectToDelete);
            }

            ChangeObjectState(true);
        }

        /// <summary>
        /// Removes itself from SaveManager.OnSave, then destroys the object only if it still exists
        /// and is inactive, meaning the deletion was not undone.
        /// </summary>
        public void DestroyCommand()
        {
            Saving.SaveManager.OnSave -= DestroyCommand;

            if (_objectToDelete == null || _objectToDelete.activeSelf)
            {
                return;
            }
            
            PlacingObjects.instance.RemovePlacedObject(_objectToDelete);
            ObjectPlacer.Instance.DestroyGameObject(_objectToDelete);
        }
    }
}
