using System.Collections.Generic;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The volume analysis of one finished bar with its price levels merged by a multiple of the
    /// tick size, kept so that a zoomed-out footprint need not aggregate every bar on each paint.
    /// Each level is made once, on first use.
    /// </summary>
    public class ChartCashItemSeries_CachedVolumeRangeInfo
    {
        private readonly VolumeAnalysisData data;
        private readonly double tickSize;
        private readonly Dictionary<int, VolumeAnalysisData> aggregated = new Dictionary<int, VolumeAnalysisData>();

        public ChartCashItemSeries_CachedVolumeRangeInfo(VolumeAnalysisData data, double tickSize)
        {
            this.data = data;
            this.tickSize = tickSize;
        }

        /// <summary>
        /// The bar's levels merged into steps of level ticks (level 1 is the data itself).
        /// </summary>
        public VolumeAnalysisData GetAggregatedData(int level)
        {
            if (this.data == null || level <= 1 || this.tickSize <= 0)
                return this.data;
            lock (this.aggregated)
            {
                if (!this.aggregated.TryGetValue(level, out var result))
                    this.aggregated[level] = result = this.data.CreateAggregatedSnapshot(this.tickSize * level);
                return result;
            }
        }
    }
}
