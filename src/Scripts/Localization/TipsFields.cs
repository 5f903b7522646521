namespace Localization
{
    /// <summary>
    /// Keys into TipsLocalization._strings. Each key read in ChangeText needs an entry with a
    /// string for every Language.
    /// </summary>
    public enum TipsFields
    {
        InteractionHeader,
        InteractionMove,
        InteractionDel,
        InteractionColor,
        InteractionDuplicate,
        InteractionUndo,
        InteractionRedo,
        InteractionCollision,
        CameraHeader,
        CameraMove,
        CameraZoom,
        CameraRotate,
        PlacingHeader,
        PlacingPlace,
        PlacingRotateSmoothly,
        PlacingRotate45,
        PaintHeader,
        PaintOne,
        PaintAll,
        Wallpapers
    }
}
