/*
 * Localization keys for the labels of the Workshop export and upload forms, such as titles,
 * placement flags, tiling and description.
 */
namespace Localization
{
    public enum WorkshopFields
    {
        ExportButton,
        ExportWallpaper,
        ExportFloor,
        FilePath,
        ItemId,
        WorkshopTitle,
        PlaceOnTableShelf,
        PlaceOnFloor,
        PlaceOnWall,
        IsCarpet,
        ImageUpload,
        TilingWall,
        TilingFloor,
        ItemDescription,
        EnterText,
        Upload
    }
}
