namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class UtilStr
    {
        public const string cStr_FillColor = "cStr_FillColor";
    }
}
