// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Utils
{
    public class DateTimeRange
    {
        public DateTimeRange(Period period, DateTimeRangeType type) { this.Period = period; }
        public Period Period { get; }
    }
}
