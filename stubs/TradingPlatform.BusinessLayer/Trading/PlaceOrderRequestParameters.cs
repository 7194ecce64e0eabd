// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class PlaceOrderRequestParameters : OrderRequestParameters
    {
        public PlaceOrderRequestParameters()
        {
        }

        public PlaceOrderRequestParameters(OrderRequestParameters source)
            : base(source)
        {
        }

        public override RequestType Type => RequestType.PlaceOrder;

        /// <summary>Whether the request names everything an order needs.</summary>
        public bool IsValid() => this.OrderType?.ValidateOrderRequestParameters(this).State == ValidateState.Ok;

        public override OrderRequestParameters Clone() => new PlaceOrderRequestParameters(this);
    }
}
