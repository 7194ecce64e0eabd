namespace TradingPlatform.PresentationLayer.Plugins.DatePicker
{
    /// <summary>
    /// A value of a date picker's text (day, month, hour ...), with the format it is written in.
    /// </summary>
    public class DateTimeValueCell : DateTimeCell
    {
        public DateTimeValueCell(string format, string value) : base(value)
        {
            Format = format;
        }

        public string Format { get; }

        public DateTimeCellStatus Status { get; set; }
    }
}
