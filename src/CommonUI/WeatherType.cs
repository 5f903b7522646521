namespace Weather
{
    /// <summary>
    /// The order matters: WeatherController steps through these with +1 and wraps after Custom.
    /// </summary>
    public enum WeatherType
    {
        Sunny,
        Rain,
        Snow,
        Custom
    }
}
