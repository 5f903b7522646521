/*
 * Localization key enum for the Guide, Upload, NewUpdateSoon and Demo labels.
 */
namespace Localization
{
    public enum VideoGuideFields
    {
        Guide,
        Upload,
        NewUpdateSoon,
        Demo
    }
}
