/*
 * Undoable swap of one material slot on a furniture renderer between an old and a new material.
 * Both directions go through ChangeMaterial, which updates the renderer, the optional
 * MaterialSwitch and the FurniturePiece's material list together.
 */
using GeneralSystems.Switchable;
using Furniture;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class ImageUploadCommand : ICommand
    {
        private readonly Renderer _renderer;
        private readonly Material _oldMaterial;
        private readonly Material _newMaterial;
        private readonly int _index;
        private readonly MaterialSwitch _materialSwitch;
        private readonly bool _useMaterialSwitch;

        public ImageUploadCommand(Renderer renderer, Material oldMaterial, Material newMaterial, int index,
            MaterialSwitch materialSwitch, bool useMaterialSwitch)
        {
            _renderer = renderer;
            _oldMaterial = oldMaterial;
            _newMaterial = newMaterial;
            _index = index;
            _materialSwitch = materialSwitch;
            _useMaterialSwitch = useMaterialSwitch;
        }
        
        public void Execute()
        {
            ChangeMaterial(_newMaterial);
        }

        public void Undo()
        {
            ChangeMaterial(_oldMaterial);
        }

        private void ChangeMaterial(Material material)
        {
            // The renderer is written only when there is no switch, the switch is active, or the
            // switch is not to be used; otherwise only the switch's stored material changes.
            if (_materialSwitch == null || _materialSwitch.ActiveState || !_useMaterialSwitch)
            {
                Material[] rendererMaterials = _renderer.materials;
                rendererMaterials[_index] = material;
                _renderer.materials = rendererMaterials;
            }

            if (_materialSwitch != null)
            {
                _materialSwitch.newMaterial = material;
            }
            // The piece's list is updated every time; the renderer's object must carry a
            // FurniturePiece whose list has an entry at _index.
            _renderer.gameObject.GetComponent<FurniturePiece>().materials[_index] = material;
        }

        public void DestroyCommand()
        {
        }
    }
}
