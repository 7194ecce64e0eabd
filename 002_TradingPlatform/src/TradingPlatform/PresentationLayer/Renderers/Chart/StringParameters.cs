namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class StringParameters
    {
        public const string CurrentMonth = "CurrentMonth";
        public const string CurrentWeek = "CurrentWeek";
        public const string LastDay = "LastDay";
        public const string LastMonth = "LastMonth";
        public const string LastWeek = "LastWeek";
        public const string RangesVisible = "RangesVisible";
        public const string Today = "Today";
        public const string WeekBeforePrevious = "WeekBeforePrevious";
        public const string Yesterday = "Yesterday";
    }
}
