namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys of the zoom buttons' texts; each value is the key itself.
    /// </summary>
    public static class StringId
    {
        public const string ZoomInDirection = "ZoomInDirection";
        public const string ZoomOutDirection = "ZoomOutDirection";
    }
}
