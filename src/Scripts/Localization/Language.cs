namespace Localization
{
    /// <summary>
    /// Every TipsLocalization entry needs a string for each value here, or the lookup throws.
    /// </summary>
    public enum Language
    {
        English,
        German,
        Spanish,
        French,
        Ukrainian,
        Portuguese,
        Chinese,
        Japanese,
        Polish,
        Turkish,
        Swedish,
        Italian
    }
}
