/*
 * Undoable colour change on a material, routed through the colour selection manager, which applies
 * the new colour on Execute and the colour captured at construction on Undo.
 */
using ColorSelection;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class ColorChangeCommand : ICommand
    {
        private readonly Material _material;
        private readonly Color _oldColor;
        /// <summary>
        /// Public and unset by the constructor, so callers must assign it before the command is
        /// executed, or Execute applies the default colour.
        /// </summary>
        public Color NewColor;

        public ColorChangeCommand(Color oldColor, Material material)
        {
            _oldColor = oldColor;
            _material = material;
        }

        public void Execute()
        {
            ColorSelectionManager.instance.ApplyMaterialColor(_material, NewColor);
        }

        public void Undo()
        {
            ColorSelectionManager.instance.ApplyMaterialColor(_material, _oldColor);
        }

        public void DestroyCommand() { }
    }
}
