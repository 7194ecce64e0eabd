namespace TradingPlatform.PresentationLayer.Plugins.LiquidityAnalysisLite.Data
{
    /// <summary>
    /// Which side of the book the model colours.
    /// </summary>
    public enum ScalperModelColorsType
    {
        All,
        Bid,
        Ask
    }
}
