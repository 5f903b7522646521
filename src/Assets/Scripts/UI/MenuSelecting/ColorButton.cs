/*
 * Swatch button for one material of a selected object. InitializeColorButton binds it to a
 * material and tints its icon. A click raises OnColorButtonPressed and then opens colour selection
 * for that material.
 */
using System;
using ColorSelection;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MenuSelecting
{
    public class ColorButton : MonoBehaviour
    {
        public static event Action OnColorButtonPressed;

        [SerializeField] private Button button;
        [SerializeField] private Image colorIcon;

        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
        public Material currentMaterial;

        public void InitializeColorButton(Material material)
        {
            // The button is reused for other materials, so old listeners are dropped before
            // rebinding.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ChangeObjectColor);
            currentMaterial = material;
            // Emissive materials show their emission colour. Others show their base colour with
            // alpha forced to 1, so a transparent material still gets a visible swatch.
            colorIcon.color = currentMaterial.IsKeywordEnabled("_EMISSION") ? currentMaterial.GetColor(EmissionColor) : new Color(currentMaterial.color.r, currentMaterial.color.g, currentMaterial.color.b, 1);
        }

        private void ChangeObjectColor()
        {
            OnColorButtonPressed?.Invoke();
            ColorSelectionManager.instance.EnableColorSelection(currentMaterial, true);
        }
    }
}
