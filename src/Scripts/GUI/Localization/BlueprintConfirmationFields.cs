/*
 * Localization keys for the blueprint confirmation dialog: Yes/No prompts and delete choices.
 */
namespace Localization
{
    public enum BlueprintConfirmationFields
    {
        Yes,
        No,
        Sure,
        DeleteAll,
        DeleteFurniture
    }
}
