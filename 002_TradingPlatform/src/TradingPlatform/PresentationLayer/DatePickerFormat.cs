/*
 * Picks which parts of a date or time the date picker shows.
 */
namespace TradingPlatform.PresentationLayer
{
    public enum DatePickerFormat
    {
        Date,
        Time,
        LongTime,
        DateTime,
        LongDateTime,
    }
}
