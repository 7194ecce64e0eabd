namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class MessageTexts
    {
        public const string POSITION_MAXIMUM_WINDOW_HEIGHT_PERCENT = "POSITION_MAXIMUM_WINDOW_HEIGHT_PERCENT";
        public const string POSITION_NOT_SUPPORTED = "POSITION_NOT_SUPPORTED";
        public const string VOLUME_ANALYSIS = "VOLUME_ANALYSIS";
    }
}
