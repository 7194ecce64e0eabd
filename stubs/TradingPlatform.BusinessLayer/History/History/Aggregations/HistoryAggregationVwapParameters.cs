// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.History.Aggregations
{
    public class HistoryAggregationVwapParameters
    {
        /// <summary>The bar price weighed by the bar's volume.</summary>
        public VwapPriceType PriceType { get; set; }

        /// <summary>The length of a range when the VWAP restarts by days.</summary>
        public Period Period { get; set; }

        public VwapDataType DataType { get; set; }

        /// <summary>The bars the VWAP gives a value for.</summary>
        public HistoryAggregation Aggregation { get; set; }

        public VwapStdCalculationType StdCalculationType { get; set; }

        /// <summary>The time zone day ranges begin in (UTC when none).</summary>
        public TimeZone TimeZone { get; set; }
    }
}
