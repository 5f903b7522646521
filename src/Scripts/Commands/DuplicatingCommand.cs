/*
 * Undoable duplication of an already created object: Execute shows it, Undo hides it and resets
 * the placing state, and DestroyCommand destroys the copy only while it is hidden.
 */
using Placing;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class DuplicatingCommand : ICommand
    {
        private GameObject _duplicatedObject;

        public DuplicatingCommand(GameObject duplicatedObject)
        {
            _duplicatedObject = duplicatedObject;
        }

        public void Execute()
        {
            _duplicatedObject.SetActive(true);     
        }

        public void Undo()
        {
            _duplicatedObject.SetActive(false);
            PlacingObjects.instance.ResetObject();
        }

        public void DestroyCommand()
        {
            // An active copy means the duplication stands, so it is left in the scene.
            if(_duplicatedObject != null && !_duplicatedObject.activeSelf)
            {
                ObjectPlacer.Instance.DestroyGameObject(_duplicatedObject);
            }
        }
    }
}
