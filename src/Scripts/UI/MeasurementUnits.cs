/*
 * Names four length units, from centimeters through feet.
 */
namespace UI
{
    public enum MeasurementUnits
    {
        Centimeters,
        Meters,
        Inches,
        Feet
    }
}
