namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class TPLoc
    {
        public const string AutocenteredPeriod = "AutocenteredPeriod";
        public const string BoundedAutoScale = "BoundedAutoScale";
    }
}
