namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class JsName
    {
        public const string sessionForVolumeAnalysis = "sessionForVolumeAnalysis";
        public const string stepCoefficient = "stepCoefficient";
        public const string stepPeriod = "stepPeriod";
        public const string VisibilityShortcut = "VisibilityShortcut";
        public const string width = "width";
    }
}
