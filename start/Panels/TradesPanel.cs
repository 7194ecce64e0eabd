/*
 * Lists the fills reported by Core while the panel is open. Each TradeAdded event adds a row
 * wrapping the trade, and Dispose removes the handler. No rows are loaded at start-up, so only
 * trades that arrive after Initialize appear.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The fills of the connection's orders, newest first.
    /// </summary>
    internal sealed class TradesPanel : TablePlugin
    {
        /// <summary>
        /// Time is compared and shown in the selected time zone, for example 14:03:07.125. Trade ID
        /// compares as text.
        /// </summary>
        private static readonly ObjectColumn<Trade>[] Columns =
        {
            ObjectColumn<Trade>.Of("Time", TableComparingType.DateTime, t => t.DateTime.ToSelectedTimeZone(), t => t.DateTime.ToSelectedTimeZone().ToString("HH:mm:ss.fff")),
            ObjectColumn<Trade>.Of("Symbol", TableComparingType.String, t => t.Symbol.Name),
            ObjectColumn<Trade>.Of("Side", TableComparingType.String, t => t.Side.ToString()),
            ObjectColumn<Trade>.Of("Quantity", TableComparingType.Double, t => t.Quantity, t => t.Symbol.FormatQuantity(t.Quantity)),
            ObjectColumn<Trade>.Of("Price", TableComparingType.Double, t => t.Price, t => t.Symbol.FormatPrice(t.Price)),
            ObjectColumn<Trade>.Of("Trade ID", TableComparingType.String, t => t.Id),
        };

        protected override TableItem AssociatedTableItem => new ObjectItem<Trade>(Columns);

        public override void Initialize()
        {
            base.Initialize();
            // Subscribes after base.Initialize so the table exists. Events arriving while the
            // table is null would be dropped by the null check in OnTradeAdded.
            Core.Instance.TradeAdded += this.OnTradeAdded;
        }

        private void OnTradeAdded(Trade trade) => this.table?.AddItem(new ObjectItem<Trade>(Columns, trade, trade.Id, trade.Symbol));

        public override void Dispose()
        {
            // Unsubscribes from the long-lived Core so the disposed panel is no longer called.
            Core.Instance.TradeAdded -= this.OnTradeAdded;
            base.Dispose();
        }
    }
}
