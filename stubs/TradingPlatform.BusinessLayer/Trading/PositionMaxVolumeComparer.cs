// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>Positions by quantity, largest first.</summary>
    public class PositionMaxVolumeComparer : IComparer<Position>
    {
        public int Compare(Position x, Position y) => x == null || y == null ? 0 : y.Quantity.CompareTo(x.Quantity);
    }
}
