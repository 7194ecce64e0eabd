namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers.DateTimeViewController
{
    /// <summary>
    /// Where one unit of a date/time mask lies in its text: from Start up to End.
    /// </summary>
    public class DateAndTimeRangeInfo
    {
        public DateAndTimeRangeInfo(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; }

        public int End { get; }
    }
}
