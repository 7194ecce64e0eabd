namespace TradingPlatform.PresentationLayer.Plugins
{
    /// <summary>
    /// Names of the font families that the application ships.
    /// </summary>
    public static class FontFamilyNames
    {
        public const string Ubuntu = "Ubuntu";
    }
}
