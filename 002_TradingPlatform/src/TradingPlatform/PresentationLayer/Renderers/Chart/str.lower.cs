namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself, but the time scale's date formats
    /// (scaleDateFormatYear, tickScaleFormat, timescaleFormat, timeScaleSecondsFormat), which hold
    /// the formats its labels need, and its date options (dateOptionDay ... dateOptionYear), the
    /// words whose first letter its separator flags show.
    /// </summary>
    public static class str
    {
        public const string background = "background";
        public const string border = "border";
        public const string dateOptionDay = "Day";
        public const string dateOptionMonth = "Month";
        public const string dateOptionWeek = "Week";
        public const string dateOptionYear = "Year";
        public const string font = "font";
        public const string grid = "grid";
        public const string gridLines = "gridLines";
        public const string highlightGridSettings = "highlightGridSettings";
        public const string priceScale = "priceScale";
        public const string scaleAxisColor = "scaleAxisColor";
        public const string scaleBackColor = "scaleBackColor";
        public const string scaleCustomYMarkingValue = "scaleCustomYMarkingValue";
        public const string scaleDateFormatYear = "yyyy";
        public const string scaleFont = "scaleFont";
        public const string scaleTextColor = "scaleTextColor";
        public const string scaleUseCustomYMarking = "scaleUseCustomYMarking";
        public const string text = "text";
        public const string tickScaleFormat = "HH:mm:ss";
        public const string timescaleFormat = "MMM";
        public const string timeScaleSecondsFormat = "{0:HH:mm:ss}";
        public const string yAxisGrid = "yAxisGrid";
    }
}
