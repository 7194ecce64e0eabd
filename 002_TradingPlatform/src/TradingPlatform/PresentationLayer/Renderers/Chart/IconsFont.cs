namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Glyphs of the chart's icon font, which is not shipped: each is blank, like missing art.
    /// </summary>
    public static class IconsFont
    {
        public const string Close = "";
        public const string Next = "";
    }
}
