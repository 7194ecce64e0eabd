// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer.PowerTrades
{
    /// <summary>A power-trades zone: a burst of trades within a short time and a narrow price range.</summary>
    public interface IPowerTradesHistoryItem : IHistoryItem
    {
        DateTime LeftTime { get; }

        DateTime RightTime { get; }

        double MinPrice { get; }

        double MaxPrice { get; }

        /// <summary>The zone's traded volume.</summary>
        double Cumulative { get; }

        /// <summary>Bought minus sold volume.</summary>
        double Delta { get; }

        /// <summary>Delta in percent of the volume.</summary>
        double DeltaPercent { get; }

        /// <summary>The zone's volume in percent of the usual volume of such an interval (NaN without a basis).</summary>
        double BasisRatioPercent { get; }
    }
}
