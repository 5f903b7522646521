namespace BluePrint
{
    public enum BlueprintMessage
    {
        ShapeIsNotClosed,
        AreaIsTooBig,
        PolygonIsTooHard,
        NotClosedShape = ShapeIsNotClosed,
        TooSmallRoom = AreaIsTooBig
    }
}
