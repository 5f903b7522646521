/*
 * Switches tree lights by swapping material slots in the FurniturePiece materials array. Awake
 * captures from the renderer one default material and the materials at each light index. Turning
 * off puts the default material into every light slot, and turning on puts the captured light
 * materials back. The tree starts with ActiveState true.
 */
using System.Collections.Generic;
using Furniture;
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class ChristmasTreeSwitch : MonoBehaviour, ISwitchable
    {
        [SerializeField] private int defaultMaterialIndex;
        [SerializeField] private List<int> lightMaterialsIndexes;
        
        private Material _defaultMaterial;
        private Renderer _renderer;
        private FurniturePiece _furniturePiece;
        /// <summary>
        /// Keyed by material slot index, so each slot gets back the exact material it had in Awake.
        /// </summary>
        private Dictionary<int, Material> _lightMaterials = new Dictionary<int, Material>();
        
        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();
            _furniturePiece = GetComponent<FurniturePiece>();
            _defaultMaterial = _renderer.materials[defaultMaterialIndex];

            foreach (int i in lightMaterialsIndexes)
            {
                _lightMaterials.Add(i, _renderer.materials[i]);
            }

            ActiveState = true;
            DisableOnSelect = true;
        }

        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;
            
            ChangeState(ActiveState);
        }

        public void TurnOff()
        {
            ChangeState(false);
        }

        public void TurnOn()
        {
            ChangeState(true);
        }

        private void ChangeState(bool isActive)
        {
            // Example: light indexes {2, 4} with default index 0 turn slots 2 and 4 into the slot
            // 0 material; other slots are untouched.
            if (!isActive)
            {
                for (int i = 0; i < _furniturePiece.materials.Length; i++)
                {
                    if (_lightMaterials.ContainsKey(i))
                    {
                        _furniturePiece.materials[i] = _defaultMaterial;
                    }
                }
                return;
            }

            for (int i = 0; i < _furniturePiece.materials.Length; i++)
            {
                if (_lightMaterials.TryGetValue(i, out Material material))
                {
                    _furniturePiece.materials[i] = material;
                }
            }
        }
    }
}
