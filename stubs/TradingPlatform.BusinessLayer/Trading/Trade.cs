// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A fill of an order.</summary>
    public class Trade : TradingObject
    {
        internal Trade(string id, Order order, double quantity, double price, DateTime time)
            : base(id, order.Symbol, order.Account, order.Side)
        {
            this.OrderId = order.Id;
            this.Quantity = quantity;
            this.Price = price;
            this.DateTime = time;
        }

        internal string OrderId { get; }

        public double Quantity { get; }

        public double Price { get; }

        public DateTime DateTime { get; }
    }
}
