// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Positions newest first.</summary>
    public class PositionLifoComparer : IComparer<Position>
    {
        public int Compare(Position x, Position y) => x == null || y == null ? 0 : y.OpenTime.CompareTo(x.OpenTime);
    }
}
