/*
 * Localization key enum with the single member WeRecommend.
 */
namespace Localization
{
    public enum RecommendFields
    {
        WeRecommend
    }
}
