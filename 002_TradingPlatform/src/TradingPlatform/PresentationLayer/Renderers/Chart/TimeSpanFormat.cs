/*
 * Time span formats, from All through finer unit pairs to AdvancedAllTime.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum TimeSpanFormat
    {
        All,
        YearDay,
        DayHour,
        HourMinute,
        MinuteSecond,
        MilisecondSecondMinute, 
        AdvancedAllTime
    }
}
