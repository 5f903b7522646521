/*
 * Serializable save holding the single chosen Language value.
 */
using Localization;

namespace Saving.SaveFiles
{
    [System.Serializable]
    public class LanguageSave
    {
        public Language language;
    }
}
