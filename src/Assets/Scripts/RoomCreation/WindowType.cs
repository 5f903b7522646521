/*
 * Kinds of wall opening for room creation: OneWay plus three door variants.
 */
namespace RoomCreation
{
    public enum WindowType
    {
        OneWay,
        Door,
        LongDoor,
        DoubleDoor
    }
}
