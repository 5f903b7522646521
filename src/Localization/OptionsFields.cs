/*
 * Localization keys for the options screen labels: general, graphics, audio and controls sections,
 * plus their individual settings.
 */
namespace Localization
{
    public enum OptionsFields
    {
        General,
        Language,
        Tips,
        HideTallObjects,
        Graphics,
        Resolution,
        FullScreen,
        VSync,
        Audio,
        Music,
        SoundEffects,
        Controls,
        Autosave,
        Measurements,
        FPSLimit,
        SensitivityX,
        SensitivityY
    }
}
