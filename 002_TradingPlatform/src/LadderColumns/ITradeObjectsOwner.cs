using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;

namespace LadderColumns
{
    /// <summary>
    /// Column that shows trade objects at their prices.
    /// </summary>
    internal interface ITradeObjectsOwner
    {
        Level2ModelBase Model { get; }

        /// <summary>
        /// Name the column's requests are sent under.
        /// </summary>
        string SourceTitle { get; }

        void PlaceTradeObject(double price, TradeObject tradeObject);

        bool RemoveTradeObject(double price, TradeObject tradeObject);
    }
}
