/*
 * Preset date ranges from today to last month, plus Custom.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum DateTimePeriodType
    {
        Today,
        Yesterday,
        CurrentWeek,
        LastWeek,
        CurrentMonth,
        LastMonth,
        Custom
    }
}
