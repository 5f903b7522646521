namespace BluePrint
{
    /// <summary>
    /// BlueprintUI shows Idle with the pencil button selected.
    /// </summary>
    public enum DrawingState
    {
        Idle,
        DrawingWall,
        Erasing
    }
}
