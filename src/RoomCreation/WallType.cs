namespace RoomCreation
{
    public enum WallType
    {
        Normal,
        Inner,
        Outer = Normal
    }
}
