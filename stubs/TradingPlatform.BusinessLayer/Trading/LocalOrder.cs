// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>An order kept by the platform itself, not yet sent to the server.</summary>
    public class LocalOrder : TradingObject, IOrder
    {
        private LocalOrder(string id, OrderRequestParameters request)
            : base(id, request.Symbol, request.Account, request.Side)
        {
            this.OrderType = request.OrderType;
            this.Price = request.Price;
            this.TriggerPrice = request.TriggerPrice;
            this.TotalQuantity = request.Quantity;
            this.TimeInForce = request.TimeInForce;
            this.PositionId = request.PositionId;
            this.StopLossItems = request.StopLossItems.ToArray();
            this.TakeProfitItems = request.TakeProfitItems.ToArray();
        }

        public OrderType OrderType { get; }

        public string OrderTypeId => this.OrderType?.Id;

        public double Price { get; }

        public double TriggerPrice { get; }

        public double TotalQuantity { get; }

        public double RemainingQuantity => this.TotalQuantity;

        public TimeInForce TimeInForce { get; }

        public DateTime ExpirationTime => default;

        public DateTime LastUpdateTime => default;

        public string PositionId { get; }

        public SlTpHolder StopLoss => this.StopLossItems.Length > 0 ? this.StopLossItems[0] : null;

        public SlTpHolder TakeProfit => this.TakeProfitItems.Length > 0 ? this.TakeProfitItems[0] : null;

        public SlTpHolder[] StopLossItems { get; }

        public SlTpHolder[] TakeProfitItems { get; }
    }
}
