// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A working order at the stand-in connection's server.</summary>
    public class Order : TradingObject, IOrder
    {
        internal Order(string id, OrderRequestParameters request, OrderType orderType, DateTime time)
            : base(id, request.Symbol, request.Account, request.Side)
        {
            this.OrderType = orderType;
            this.Price = request.Price;
            this.TriggerPrice = request.TriggerPrice;
            this.TrailOffset = request.TrailOffset;
            this.TotalQuantity = request.Quantity;
            this.TimeInForce = request.TimeInForce;
            this.PositionId = request.PositionId;
            this.GroupId = request.PositionId;
            this.StopLossItems = request.StopLossItems.ToArray();
            this.TakeProfitItems = request.TakeProfitItems.ToArray();
            this.LastUpdateTime = time;
        }

        public OrderType OrderType { get; internal set; }

        public string OrderTypeId => this.OrderType.Id;

        public double Price { get; internal set; }

        public double TriggerPrice { get; internal set; }

        /// <summary>The distance in ticks that a trailing stop keeps from the market.</summary>
        public double TrailOffset { get; internal set; }

        public double TotalQuantity { get; internal set; }

        internal double FilledQuantity { get; set; }

        public double RemainingQuantity => this.TotalQuantity - this.FilledQuantity;

        public TimeInForce TimeInForce { get; internal set; }

        public DateTime ExpirationTime => default;

        public DateTime LastUpdateTime { get; internal set; }

        /// <summary>The position that this order closes (a stop loss or take profit of it), or null.</summary>
        public string PositionId { get; internal set; }

        /// <summary>The group of orders that go together: the orders that close a position share the position's id.</summary>
        public string GroupId { get; }

        public SlTpHolder[] StopLossItems { get; internal set; }

        public SlTpHolder[] TakeProfitItems { get; internal set; }

        public SlTpHolder StopLoss => this.StopLossItems.FirstOrDefault();

        public SlTpHolder TakeProfit => this.TakeProfitItems.FirstOrDefault();

        /// <summary>Whether a stop order's trigger has been reached (it then works as its limit or market part).</summary>
        internal bool Triggered { get; set; }

        /// <summary>The price at which a limit order rests in the book (a trade passed it there without reaching it), or NaN.</summary>
        internal double RestingPrice { get; set; } = double.NaN;

        public override string ToString() => $"{this.Id} {this.Side} {this.TotalQuantity} {this.Symbol} {this.OrderType?.Name}";
    }
}
