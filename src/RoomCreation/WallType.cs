namespace RoomCreation
{
    /// <summary>
    /// Outer is 0 and Inner is 1. Reordering swaps the numbers any numeric use sees.
    /// </summary>
    public enum WallType
    {
        Outer,
        Inner
    }
}
