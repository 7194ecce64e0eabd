namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class DrawingMessages
    {
        public const string Text_DrawingNotSupportGlobalAvailability = "Text_DrawingNotSupportGlobalAvailability";
    }
}
