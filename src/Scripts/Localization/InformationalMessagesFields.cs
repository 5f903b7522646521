/*
 * Localization keys for short informational popups such as screenshot, posting, song loading and
 * autosave notices.
 */
namespace Localization
{
    public enum InformationalMessagesFields
    {
        Screenshot,
        TwitterPost,
        BigTweet,
        TwitterFailed,
        LoadingSong,
        EnterColor,
        BeforeAutoSave,
        AutoSave
    }
}
