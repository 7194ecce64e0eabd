// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A working order as it is to be after a change; it starts as a copy of the order.</summary>
    public class ModifyOrderRequestParameters : OrderRequestParameters
    {
        public ModifyOrderRequestParameters(IOrder order)
        {
            this.Order = order;
            this.Account = order.Account;
            this.Symbol = order.Symbol;
            this.Side = order.Side;
            this.OrderTypeId = order.OrderTypeId;
            this.Price = order.Price;
            this.TriggerPrice = order.TriggerPrice;
            this.TrailOffset = (order as Order)?.TrailOffset ?? double.NaN;
            this.Quantity = order.RemainingQuantity;
            this.TimeInForce = order.TimeInForce;
            this.PositionId = order.PositionId;
            this.StopLossItems = order.StopLossItems.ToList();
            this.TakeProfitItems = order.TakeProfitItems.ToList();
        }

        private ModifyOrderRequestParameters(ModifyOrderRequestParameters source)
            : base(source)
        {
            this.Order = source.Order;
        }

        internal IOrder Order { get; }

        public override RequestType Type => RequestType.ModifyOrder;

        public override OrderRequestParameters Clone() => new ModifyOrderRequestParameters(this);
    }
}
