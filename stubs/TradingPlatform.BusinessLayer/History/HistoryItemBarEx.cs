// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Keys of the values a points-and-figures column carries (IHistoryItem.TryGetData).</summary>
    public static class HistoryItemBarEx
    {
        /// <summary>The column's direction: str_up or str_down.</summary>
        public const string str_direction = "direction";
        public const string str_up = "up";
        public const string str_down = "down";

        /// <summary>True on a column that began by reversing the one before it.</summary>
        public const string str_isreversalbox = "isreversalbox";
    }
}
