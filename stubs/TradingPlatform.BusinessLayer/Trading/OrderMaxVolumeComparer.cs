// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Orders by remaining quantity, largest first.</summary>
    public class OrderMaxVolumeComparer : IComparer<IOrder>
    {
        public int Compare(IOrder x, IOrder y) => x == null || y == null ? 0 : y.RemainingQuantity.CompareTo(x.RemainingQuantity);
    }
}
