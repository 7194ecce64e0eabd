/*
 * Lists the connection's working orders in a table, one row for each order. Initialize first adds
 * the orders that already exist and then subscribes to the core's add and remove events. Dispose
 * drops both subscriptions. Rows are keyed by connection and order id, and each row carries the
 * order's symbol.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Table;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The working orders of the connection, as the connection adds and removes them.
    /// </summary>
    internal sealed class OrdersPanel : TablePlugin
    {
        /// <summary>
        /// Shared by every instance of the panel. Quantity and Price sort as numbers but are shown
        /// in the symbol's own format.
        /// </summary>
        private static readonly ObjectColumn<Order>[] Columns =
        {
            ObjectColumn<Order>.Of("Symbol", TableComparingType.String, o => o.Symbol.Name),
            ObjectColumn<Order>.Of("Side", TableComparingType.String, o => o.Side.ToString()),
            ObjectColumn<Order>.Of("Type", TableComparingType.String, o => o.OrderType.Name),
            ObjectColumn<Order>.Of("Quantity", TableComparingType.Double, o => o.TotalQuantity, o => o.Symbol.FormatQuantity(o.TotalQuantity)),
            ObjectColumn<Order>.Of("Price", TableComparingType.Double, o => o.Price, o => o.Symbol.FormatPrice(o.Price)),
            ObjectColumn<Order>.Of("TIF", TableComparingType.String, o => o.TimeInForce.Format(o.ExpirationTime)),
            ObjectColumn<Order>.Of("Order ID", TableComparingType.String, o => o.Id),
        };

        /// <summary>
        /// A template row with no order, which gives the table its columns.
        /// </summary>
        protected override TableItem AssociatedTableItem => new ObjectItem<Order>(Columns);

        public override void Initialize()
        {
            base.Initialize();
            // Existing orders are added before subscribing, so the table starts with the full
            // list.
            foreach (Order order in Core.Instance.Orders)
                this.OnOrderAdded(order);
            Core.Instance.OrderAdded += this.OnOrderAdded;
            Core.Instance.OrderRemoved += this.OnOrderRemoved;
        }

        /// <summary>
        /// Example: order 7 on a connection with id C gets the row id "C/7".
        /// </summary>
        private void OnOrderAdded(Order order) => this.table?.AddItem(new ObjectItem<Order>(Columns, order, order.Id, order.Symbol));

        /// <summary>
        /// Rows are matched by the Order object itself, not by its id.
        /// </summary>
        private void OnOrderRemoved(Order order) => this.table?.RemoveTableItems<ObjectItem<Order>>(i => i.Data == order);

        public override void Dispose()
        {
            Core.Instance.OrderAdded -= this.OnOrderAdded;
            Core.Instance.OrderRemoved -= this.OnOrderRemoved;
            base.Dispose();
        }
    }
}
