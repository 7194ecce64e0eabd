/*
 * Shows the connection's positions in a table. Rows for positions already known are added at
 * start-up, and later ones arrive through Core's events. Every async timer tick re-reads each
 * row's columns, so prices and profit follow the market. Dispose removes the subscriptions made in
 * Initialize.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The open positions of the connection with their current price and profit, refreshed on the
    /// plugin's timer.
    /// </summary>
    internal sealed class PositionsPanel : TablePlugin
    {
        /// <summary>
        /// Shared by every row. Where a column has two selectors, the first gives the compared
        /// value and the second the text, formatted by the position's symbol. A position with no
        /// GrossPnL compares as NaN.
        /// </summary>
        private static readonly ObjectColumn<Position>[] Columns =
        {
            ObjectColumn<Position>.Of("Symbol", TableComparingType.String, p => p.Symbol.Name),
            ObjectColumn<Position>.Of("Side", TableComparingType.String, p => p.Side.ToString()),
            ObjectColumn<Position>.Of("Quantity", TableComparingType.Double, p => p.Quantity, p => p.Symbol.FormatQuantity(p.Quantity)),
            ObjectColumn<Position>.Of("Open price", TableComparingType.Double, p => p.OpenPrice, p => p.Symbol.FormatPrice(p.OpenPrice)),
            ObjectColumn<Position>.Of("Current price", TableComparingType.Double, p => p.CurrentPrice, p => p.Symbol.FormatPrice(p.CurrentPrice)),
            ObjectColumn<Position>.Of("Gross P/L", TableComparingType.Double, p => p.GrossPnL?.Value ?? double.NaN, p => p.GrossPnL?.Value.ToString("N2")),
            ObjectColumn<Position>.Of("P/L ticks", TableComparingType.Double, p => p.GrossPnLTicks, p => p.GrossPnLTicks.ToString("0.##")),
        };

        protected override TableItem AssociatedTableItem => new ObjectItem<Position>(Columns);

        public override void Initialize()
        {
            // Runs first so the table exists before rows are added. Rows sent while the table is
            // null are dropped by the null checks below.
            base.Initialize();
            // Existing positions are loaded before subscribing, so a known position is not added
            // twice.
            foreach (Position position in Core.Instance.Positions)
                this.OnPositionAdded(position);
            Core.Instance.PositionAdded += this.OnPositionAdded;
            Core.Instance.PositionRemoved += this.OnPositionRemoved;
        }

        /// <summary>
        /// Each row wraps the Position object itself, keyed by its Id.
        /// </summary>
        private void OnPositionAdded(Position position) => this.table?.AddItem(new ObjectItem<Position>(Columns, position, position.Id, position.Symbol));

        /// <summary>
        /// Matches rows by reference to the removed Position object.
        /// </summary>
        private void OnPositionRemoved(Position position) => this.table?.RemoveTableItems<ObjectItem<Position>>(i => i.Data == position);

        public override void OnAsyncTimer()
        {
            // Update re-reads the column selectors, which is what refreshes the current price and
            // P/L.
            this.table?.GetTableItems<TableItem>().ForEach(i => i.Update());
            base.OnAsyncTimer();
        }

        public override void Dispose()
        {
            // Core.Instance outlives the panel. Left subscribed, it would keep the disposed panel
            // reachable and keep calling it.
            Core.Instance.PositionAdded -= this.OnPositionAdded;
            Core.Instance.PositionRemoved -= this.OnPositionRemoved;
            base.Dispose();
        }
    }
}
