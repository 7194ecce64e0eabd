// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>One item of a history: a bar, a tick, a VWAP point, a power-trades zone.</summary>
    public interface IHistoryItem
    {
        /// <summary>Start of the item (UTC ticks).</summary>
        long TicksLeft { get; set; }

        /// <summary>End of the item (UTC ticks).</summary>
        long TicksRight { get; }

        DateTime TimeLeft { get; }

        DateTime TimeRight { get; }

        double this[PriceType priceType] { get; }

        /// <summary>Volumes by price level of the item; null until volume analysis has run over it.</summary>
        VolumeAnalysisData VolumeAnalysisData { get; }

        /// <summary>Reads a value an aggregation has stored on the item under a key.</summary>
        bool TryGetData<T>(string key, out T value);
    }
}
