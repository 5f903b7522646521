/*
 * Localization key enum with the single member CustomWeather.
 */
namespace Localization
{
    public enum CustomLightFields
    {
        CustomWeather
    }
}
