// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public static class HistoricalItemCandleSlice
    {
        /// <summary>Whether a slice of a candle is on the buying or the selling side.</summary>
        public enum HistoricalCandleSliceType
        {
            Buy,
            Sell
        }
    }
}
