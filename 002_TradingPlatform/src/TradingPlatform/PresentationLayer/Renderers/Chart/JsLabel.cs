namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class JsLabel
    {
        public const string SessionForVolumeAnalysis = "SessionForVolumeAnalysis";
        public const string Step_type = "Step_type";
        public const string Step_value = "Step_value";
        public const string Width = "Width";
    }
}
