/*
 * Switches a lamp by showing or hiding the Light on its first child, found again in each OnEnable,
 * and negates that light's local yaw when the FurniturePiece is mirrored. No materials are
 * changed; TurnOn and TurnOff leave ActiveState unchanged.
 */
using Furniture;
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class LightSwitch : MonoBehaviour, ISwitchable
    {
        private Light _lightSource;
        private FurniturePiece _furniturePiece;

        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        private void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            _furniturePiece.OnMirrored += MirrorLight;
            DisableOnSelect = true;
        }

        private void OnEnable()
        {
            if (transform.childCount > 0)
            {
                _lightSource = transform.GetChild(0).GetComponent<Light>();
            }
        }

        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;

            // ActiveState flips even when no light was found, so it can drift from what is shown.
            if (_lightSource != null)
            {
                _lightSource.gameObject.SetActive(ActiveState);   
            }
        }

        public void TurnOff()
        {
            if (_lightSource != null)
            {
                _lightSource.gameObject.SetActive(false);   
            }
        }

        public void TurnOn()
        {
            if (_lightSource != null)
            {
                _lightSource.gameObject.SetActive(true);   
            }
        }

        private void MirrorLight()
        {
            if (_lightSource == null)
            {
                return;
            }

            Vector3 euler = _lightSource.transform.localEulerAngles;
            // Negating Y mirrors the light, for example a yaw of 120 degrees becomes -120.
            Vector3 mirrored = new Vector3(euler.x, -euler.y, euler.z);
            _lightSource.transform.localRotation = Quaternion.Euler(mirrored);
        }
        
        private void OnDestroy()
        {
            _furniturePiece.OnMirrored -= MirrorLight;
        }
    }
}
