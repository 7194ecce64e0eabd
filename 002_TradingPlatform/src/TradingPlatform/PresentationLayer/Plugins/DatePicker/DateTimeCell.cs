namespace TradingPlatform.PresentationLayer.Plugins.DatePicker
{
    /// <summary>
    /// One piece of a date picker's text: a value or a separator.
    /// </summary>
    public abstract class DateTimeCell
    {
        protected DateTimeCell(string value)
        {
            Value = value;
        }

        public string Value { get; set; }
    }
}
