namespace Localization
{
    /// <summary>
    /// Field keys in the same style as TipsFields. Any table they index needs a string for every
    /// Language.
    /// </summary>
    public enum TwitterFields
    {
        SignCode,
        Next,
        EnterText
    }
}
