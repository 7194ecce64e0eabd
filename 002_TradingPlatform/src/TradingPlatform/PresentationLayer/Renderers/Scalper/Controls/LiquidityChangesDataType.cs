namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Which side of the book a liquidity-changes column shows.
    /// </summary>
    public enum LiquidityChangesDataType
    {
        All,
        Bid,
        Ask
    }
}
