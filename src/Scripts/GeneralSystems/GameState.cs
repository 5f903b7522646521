namespace GeneralSystems
{
    /// <summary>
    /// PlacingObjects only moves, rotates and places objects while the state is Placing.
    /// </summary>
    public enum GameState
    {
        StartMenu,
        MainMenu,
        Placing,
        BluePrint,
        Screenshotting,
        Playing,
        Hide
    }
}
