/*
 * Localization key enum with the single member LastModified.
 */
namespace Localization
{
    public enum RoomsSave
    {
        LastModified
    }
}
