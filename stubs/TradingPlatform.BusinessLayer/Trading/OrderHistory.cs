// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>An order that has left the working orders, with how it ended.</summary>
    public class OrderHistory : TradingObject
    {
        internal OrderHistory(Order order, OrderStatus status)
            : base(order.Id, order.Symbol, order.Account, order.Side)
        {
            this.Status = status;
        }

        public OrderStatus Status { get; }
    }
}
