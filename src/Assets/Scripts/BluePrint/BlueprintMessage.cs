namespace BluePrint
{
    /// <summary>
    /// Keys passed to BlueprintLocalization to pick the pop-up text.
    /// </summary>
    public enum BlueprintMessage
    {
        ShapeIsNotClosed,
        TooSmallRoom,
        PolygonIsTooHard
    }
}
