// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Orders newest first.</summary>
    public class OrderLifoComparer : IComparer<IOrder>
    {
        public int Compare(IOrder x, IOrder y) => x == null || y == null ? 0 : y.LastUpdateTime.CompareTo(x.LastUpdateTime);
    }
}
