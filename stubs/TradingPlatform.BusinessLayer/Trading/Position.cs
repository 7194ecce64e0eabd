// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The net position of an account on a symbol at the stand-in server.</summary>
    public class Position : TradingObject
    {
        internal Position(string id, Symbol symbol, Account account, Side side, double quantity, double openPrice, DateTime openTime)
            : base(id, symbol, account, side)
        {
            this.Quantity = quantity;
            this.OpenPrice = openPrice;
            this.OpenTime = openTime;
        }

        public double Quantity { get; internal set; }

        /// <summary>The average price of the open quantity.</summary>
        public double OpenPrice { get; internal set; }

        public DateTime OpenTime { get; }

        /// <summary>The price that the position would close at now: the bid for a long, the ask for a short, else the last trade.</summary>
        public double CurrentPrice
        {
            get
            {
                double price = this.Side == Side.Buy ? this.Symbol.Bid : this.Symbol.Ask;
                return double.IsNaN(price) ? this.Symbol.Last : price;
            }
        }

        public PnLItem GrossPnL => double.IsNaN(this.CurrentPrice) ? null : new PnLItem(Core.CalculateGrossPnL(this.Symbol, this.Side, this.Quantity, this.OpenPrice, this.CurrentPrice), this.Symbol.QuotingCurrency);

        /// <summary>The profit after fees; the feed gives no fees, so it equals the gross profit.</summary>
        public PnLItem NetPnL => this.GrossPnL;

        public double GrossPnLTicks => double.IsNaN(this.CurrentPrice) ? double.NaN : this.Symbol.CalculateTicks(this.OpenPrice, this.CurrentPrice) * (this.Side == Side.Buy ? 1 : -1);

        /// <summary>The price at which the position would be closed for want of margin; the stand-in keeps no margin, so there is none.</summary>
        public double LiquidationPrice => double.NaN;

        /// <summary>The working stop order that closes this position, if any.</summary>
        public Order StopLoss => this.ClosingOrder(b => b == OrderTypeBehavior.Stop || b == OrderTypeBehavior.StopLimit);

        /// <summary>The working limit order that closes this position, if any.</summary>
        public Order TakeProfit => this.ClosingOrder(b => b == OrderTypeBehavior.Limit);

        private Order ClosingOrder(Func<OrderTypeBehavior, bool> behavior) =>
            Core.Instance.Orders.FirstOrDefault(o => o.PositionId == this.Id && behavior(o.OrderType.Behavior));
    }
}
