/*
 * Localization keys for the custom upload form: content kinds, image, tiling and confirm.
 */
namespace Localization
{
    public enum CustomUploadFields
    {
        Model,
        Wallpaper,
        Floor,
        ImageUpload,
        TilingWall,
        TilingFloor,
        Confirm
    }
}
