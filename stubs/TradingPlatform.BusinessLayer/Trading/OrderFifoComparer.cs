// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Orders in the order they were placed or changed, oldest first.</summary>
    public class OrderFifoComparer : IComparer<IOrder>
    {
        public int Compare(IOrder x, IOrder y) => x == null || y == null ? 0 : x.LastUpdateTime.CompareTo(y.LastUpdateTime);
    }
}
