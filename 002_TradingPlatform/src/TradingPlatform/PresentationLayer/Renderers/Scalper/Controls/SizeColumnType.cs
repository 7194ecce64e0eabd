namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Side of the book a size column shows.
    /// </summary>
    public enum SizeColumnType
    {
        Bid,
        Ask
    }
}
