namespace TradingPlatform.PresentationLayer.Plugins.DatePicker
{
    /// <summary>
    /// Text between two values of a date picker.
    /// </summary>
    public class DateTimeSeparatorCell : DateTimeCell
    {
        public DateTimeSeparatorCell(string value) : base(value)
        {
        }
    }
}
