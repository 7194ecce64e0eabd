namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class InfoWindowFonts
    {
        public const string MonospaceFamilyName = "MonospaceFamilyName";
    }
}
