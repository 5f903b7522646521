/*
 * Records a placement of an object: the start pose is captured at construction, the caller sets
 * EndPosition and EndRotationEuler, and Execute places the object there through PlacingObjects.
 * Undo returns a moved object to its start pose but only deactivates a newly created one;
 * DestroyCommand later removes such an object if it is still inactive.
 */
using Audio;
using Placing;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class PlacingCommand : ICommand
    {
        private readonly GameObject _objToPlace;
        private readonly bool _isNewlyCreated;
        private readonly Vector3 _startRotationEuler;
        private readonly Vector3 _startPosition;
        public Vector3 EndRotationEuler;
        public Vector3 EndPosition;

        public PlacingCommand(GameObject objToPlace, bool isNewlyCreated)
        {
            _objToPlace = objToPlace;
            _isNewlyCreated = isNewlyCreated;
            // Local position and rotation are read here, so the command must be built before the
            // object moves.
            _startPosition = objToPlace.transform.localPosition;
            _startRotationEuler = objToPlace.transform.localEulerAngles;
        }

        public void Execute()
        {
            PlacingObjects.instance.PlaceObjectFromCommand(_objToPlace, EndPosition, EndRotationEuler);
        }

        public void Undo()
        {
            if (_isNewlyCreated)
            {
                // The removal sound plays even when the object has since been destroyed.
                AudioManager.instance.PlaySound(AudioClipType.Removing);
                if (_objToPlace == null) return;
                _objToPlace.SetActive(false);
            }
            else
            {
                PlacingObjects.instance.PlaceObjectFromCommand(_objToPlace, _startPosition, _startRotationEuler);
            }
        }

        public void DestroyCommand()
        {
            if (_isNewlyCreated && _objToPlace != null && !_objToPlace.activeSelf)
            {
                PlacingObjects.instance.RemovePlacedObject(_objToPlace);
            }
        }
    }
}
