// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Positions in the order they were opened, oldest first.</summary>
    public class PositionFifoComparer : IComparer<Position>
    {
        public int Compare(Position x, Position y) => x == null || y == null ? 0 : x.OpenTime.CompareTo(y.OpenTime);
    }
}
