/*
 * Shows the real-world dimensions of an item in the chosen measurement unit. ShowSize and
 * SetMeasurementUnits each store their input and redraw the label, so they can be called in either
 * order. The size is the mesh's local bounds multiplied by the absolute world scale, then
 * converted from meters. The label is hidden for items that have no FurniturePiece and for piece
 * types that Storage excludes from real-size display.
 */
using Furniture;
using GeneralSystems;
using TMPro;
using UI;
using UnityEngine;

namespace ItemSize
{
    public class ItemRealWorldSizeConverter : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI sizeText;

        private MeasurementUnits _units;
        private GameObject _item;

        public void SetMeasurementUnits(MeasurementUnits units)
        {
            _units = units;
            UpdateSizeText();
        }

        public void ShowSize(GameObject item)
        {
            _item = item;
            UpdateSizeText();
        }

        private void UpdateSizeText()
        {
            // Until ShowSize is called, SetMeasurementUnits only stores the unit.
            if (_item == null)
                return;

            bool excluded = !_item.TryGetComponent(out FurniturePiece piece) || Storage.GetItemExcludeFromRealSizeScale(piece.type);
            sizeText.gameObject.SetActive(!excluded);

            if (excluded)
                return;

            Vector3 scale = _item.transform.lossyScale;
            // Absolute values keep mirrored (negative) scales from giving negative sizes. Rotation
            // is not applied to the mesh bounds. Example: a 1 x 2 x 0.5 mesh with scale (-2, 1, 1)
            // gives 2 x 2 x 0.5 m.
            Vector3 size = ConvertFromMeters(Vector3.Scale(_item.GetComponent<MeshFilter>().sharedMesh.bounds.size,
                new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))));
            // "0.##" prints at most two decimals: 0.5 m in centimeters shows "50", and 1 m in
            // inches shows "39.37".
            sizeText.text = $"{size.x:0.##} x {size.y:0.##} x {size.z:0.##} {GetUnitSymbol()}";
        }

        /// <summary>
        /// Input is in meters; any unit other than the three listed is passed through unchanged and
        /// labelled "m".
        /// </summary>
        private Vector3 ConvertFromMeters(Vector3 meters) => _units switch
        {
            MeasurementUnits.Centimeters => meters * 100f,
            MeasurementUnits.Inches => meters * 39.3701f,
            MeasurementUnits.Feet => meters * 3.28084f,
            _ => meters
        };

        private string GetUnitSymbol() => _units switch
        {
            MeasurementUnits.Centimeters => "cm",
            MeasurementUnits.Inches => "in",
            MeasurementUnits.Feet => "ft",
            _ => "m"
        };
    }
}
