namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class ChartRendererProperty
    {
        public const string DisableVolumeTableVisibility = "DisableVolumeTableVisibility";
        public const string LastPriceDocking = "LastPriceDocking";
        public const string LastPriceFont = "LastPriceFont";
        public const string LastPricePropertyGroup = "LastPricePropertyGroup";
        public const string LastPriceShortMode = "LastPriceShortMode";
        public const string LastPriceX = "LastPriceX";
        public const string LastPriceY = "LastPriceY";
    }
}
