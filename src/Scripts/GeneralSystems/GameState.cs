namespace GeneralSystems
{
    public enum GameState
    {
        StartMenu,
        MainMenu,
        Placing,
        BluePrint,
        BuildingMenu,
        Screenshotting,
        Playing,
        Normal,
        Hide
    }
}
