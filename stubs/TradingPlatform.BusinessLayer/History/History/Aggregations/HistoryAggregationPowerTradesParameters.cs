// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.History.Aggregations
{
    public class HistoryAggregationPowerTradesParameters
    {
        /// <summary>Seconds a zone's trades lie within.</summary>
        public double TimeInterval { get; set; }

        /// <summary>Trades outside these sizes are left out (0: no bound).</summary>
        public double MinTradeVolume { get; set; }
        public double MaxTradeVolume { get; set; }

        /// <summary>Zone heights in ticks (0: no bound).</summary>
        public int MinZoneHeight { get; set; }
        public int MaxZoneHeight { get; set; }

        /// <summary>The least |delta| in percent of the volume.</summary>
        public double DeltaFilter { get; set; }

        /// <summary>The least volume in percent of the usual volume of such an interval.</summary>
        public double BasisRatioFilter { get; set; }

        /// <summary>The volume a zone needs.</summary>
        public double TotalVolume { get; set; }

        /// <summary>Seconds of trades before a zone whose volume is the usual one.</summary>
        public double BasisVolumeInterval { get; set; }

        /// <summary>The tick zone heights are counted in (null: the symbol's).</summary>
        public double? CustomTickSize { get; set; }
    }
}
