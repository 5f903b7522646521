/*
 * Switches one FurniturePiece material slot between newMaterial and the material the renderer had
 * in that slot at Awake, and shows or hides an optional extra light to match. Only
 * SwitchActiveState changes ActiveState. When the piece is mirrored, the extra light's local yaw
 * is negated.
 */
using Furniture;
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class MaterialSwitch : MonoBehaviour, ISwitchable
    {
        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        /// <summary>
        /// Assigned into the slot when on; the same material is used by each instance that shares
        /// this reference.
        /// </summary>
        public Material newMaterial;

        [SerializeField] private Light additionalLight;

        [SerializeField] private int index;
    
        private FurniturePiece _furniturePiece;
        private Material _objectDefaultMaterial;

        void Awake()
        {
            _furniturePiece = GetComponent<FurniturePiece>();
            _furniturePiece.OnMirrored += MirrorLight;
            Renderer renderer = GetComponent<Renderer>();
            // Captured once, so later changes to that renderer slot are not what TurnOff restores.
            _objectDefaultMaterial = renderer.materials[index];
            DisableOnSelect = true;
        }

        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;
            // The new state picks the slot content: true gives newMaterial and false the default
            // captured in Awake.
            _furniturePiece.materials[index] = ActiveState ? newMaterial : _objectDefaultMaterial;

            if (additionalLight != null)
            {
                additionalLight.gameObject.SetActive(ActiveState);
            }
        }

        public void TurnOff()
        {
            _furniturePiece.materials[index] = _objectDefaultMaterial;
            
            if (additionalLight != null)
            {
                additionalLight.gameObject.SetActive(false);
            } 
        }

        public void TurnOn()
        {
            _furniturePiece.materials[index] = newMaterial;
            
            if (additionalLight != null)
            {
                additionalLight.gameObject.SetActive(true);
            }
        }

        private void MirrorLight()
        {
            if (additionalLight == null)
            {
                return;
            }

            Vector3 euler = additionalLight.transform.localEulerAngles;
            // Negating Y mirrors the light, for example a yaw of 10 degrees becomes -10.
            Vector3 mirrored = new Vector3(euler.x, -euler.y, euler.z);
            additionalLight.transform.localRotation = Quaternion.Euler(mirrored);
        }

        private void OnDestroy()
        {
            _furniturePiece.OnMirrored -= MirrorLight;
        }
    }
}
