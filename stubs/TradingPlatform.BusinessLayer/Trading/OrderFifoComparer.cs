// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Orders first in, first out: oldest first by Time; with MaxVolume the larger remaining
    /// quantity first, and among equal quantities the oldest.
    /// </summary>
    public class OrderFifoComparer : IComparer<IOrder>
    {
        private readonly OrderComparerType type;

        public OrderFifoComparer(OrderComparerType type = OrderComparerType.Time) => this.type = type;

        public int Compare(IOrder x, IOrder y)
        {
            if (x == null || y == null)
                return 0;
            if (this.type == OrderComparerType.MaxVolume)
            {
                int byVolume = y.RemainingQuantity.CompareTo(x.RemainingQuantity);
                if (byVolume != 0)
                    return byVolume;
            }
            return x.LastUpdateTime.CompareTo(y.LastUpdateTime);
        }
    }
}
