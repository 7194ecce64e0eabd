// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Orders last in, first out: the reverse of OrderFifoComparer's order.</summary>
    public class OrderLifoComparer : IComparer<IOrder>
    {
        private readonly OrderFifoComparer fifo;

        public OrderLifoComparer(OrderComparerType type = OrderComparerType.Time) => this.fifo = new OrderFifoComparer(type);

        public int Compare(IOrder x, IOrder y) => this.fifo.Compare(y, x);
    }
}
