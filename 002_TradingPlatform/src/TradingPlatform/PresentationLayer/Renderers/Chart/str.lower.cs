namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class str
    {
        public const string background = "background";
        public const string border = "border";
        public const string dateOptionDay = "dateOptionDay";
        public const string dateOptionMonth = "dateOptionMonth";
        public const string dateOptionWeek = "dateOptionWeek";
        public const string dateOptionYear = "dateOptionYear";
        public const string font = "font";
        public const string grid = "grid";
        public const string gridLines = "gridLines";
        public const string highlightGridSettings = "highlightGridSettings";
        public const string priceScale = "priceScale";
        public const string scaleAxisColor = "scaleAxisColor";
        public const string scaleBackColor = "scaleBackColor";
        public const string scaleCustomYMarkingValue = "scaleCustomYMarkingValue";
        public const string scaleDateFormatYear = "scaleDateFormatYear";
        public const string scaleFont = "scaleFont";
        public const string scaleTextColor = "scaleTextColor";
        public const string scaleUseCustomYMarking = "scaleUseCustomYMarking";
        public const string text = "text";
        public const string tickScaleFormat = "tickScaleFormat";
        public const string timescaleFormat = "timescaleFormat";
        public const string timeScaleSecondsFormat = "timeScaleSecondsFormat";
        public const string yAxisGrid = "yAxisGrid";
    }
}
