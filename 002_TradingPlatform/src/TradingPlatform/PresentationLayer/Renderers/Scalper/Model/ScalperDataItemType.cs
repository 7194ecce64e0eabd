/*
 * Scalper data item types: bid, ask, or spread.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{

    public enum ScalperDataItemType
    {
        Bid,
        Ask,
        Spread
    }
}
