namespace TradingPlatform.PresentationLayer.Plugins.DatePicker
{
    /// <summary>
    /// Where a cell lies in a date picker's text: from Start up to End.
    /// </summary>
    public class CellRange
    {
        public CellRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; }

        public int End { get; }
    }
}
