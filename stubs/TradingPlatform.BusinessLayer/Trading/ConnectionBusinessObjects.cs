// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What a connection serves: its accounts, symbols and order types.</summary>
    public class ConnectionBusinessObjects
    {
        /// <summary>
        /// Each connection serves exactly one account, one symbol and four fixed order types here;
        /// the platform fills these from what its vendor reports.
        /// </summary>
        internal ConnectionBusinessObjects(Connection connection)
        {
            this.Accounts = new[] { connection.Account };
            this.Symbols = new[] { connection.Symbol };
            var all = OrderTypeUsage.Order | OrderTypeUsage.OrderEntry | OrderTypeUsage.ORDER_DIALOG;
            var dayOrGtc = new[] { TimeInForce.Day, TimeInForce.GoodTillCancel };
            this.OrderTypes = new[]
            {
                new OrderType(connection.Id, OrderType.Market, "Market", OrderTypeBehavior.Market, all | OrderTypeUsage.CloseOrder, new[] { TimeInForce.Day, TimeInForce.IOC, TimeInForce.FOK }),
                new OrderType(connection.Id, OrderType.Limit, "Limit", OrderTypeBehavior.Limit, all | OrderTypeUsage.CloseOrder | OrderTypeUsage.SLTP, dayOrGtc),
                new OrderType(connection.Id, OrderType.Stop, "Stop", OrderTypeBehavior.Stop, all | OrderTypeUsage.CloseOrder | OrderTypeUsage.SLTP, dayOrGtc),
                new OrderType(connection.Id, OrderType.StopLimit, "Stop limit", OrderTypeBehavior.StopLimit, all, dayOrGtc),
            };
        }

        public Account[] Accounts { get; }

        internal Symbol[] Symbols { get; }

        public OrderType[] OrderTypes { get; }
    }
}
