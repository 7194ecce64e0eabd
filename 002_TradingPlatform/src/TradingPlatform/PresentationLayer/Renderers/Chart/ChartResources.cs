namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class ChartResources
    {
        public const string DateRangeLeftIcon = "DateRangeLeftIcon";
        public const string DateRangeRightIcon = "DateRangeRightIcon";
    }
}
