/*
 * A button opens the picker on the plane's first material with commands on, and each frame the
 * button is tinted with the plane's current color.
 */
using RoomCreation;
using UnityEngine;
using UnityEngine.UI;

namespace ColorSelection
{
    public class PlaneColor : MonoBehaviour
    {
        [SerializeField] private Button enableButton;
        [SerializeField] private GameObject plane;

        private Renderer _planeRenderer;

        private void Awake()
        {
            enableButton.onClick.AddListener(EnablePlaneColorSelection);
            _planeRenderer = plane.GetComponent<Renderer>();
        }

        private void EnablePlaneColorSelection()
        {
            ColorSelectionManager.instance.EnableColorSelection(_planeRenderer.materials[0]);
        }

        private void Update()
        {
            // Polled every frame, so the swatch follows color changes from any source.
            enableButton.image.color = _planeRenderer.material.color;
        }
    }
}
