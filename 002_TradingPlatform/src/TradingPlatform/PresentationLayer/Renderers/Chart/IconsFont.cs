namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class IconsFont
    {
        public const string Close = "Close";
        public const string Next = "Next";
    }
}
