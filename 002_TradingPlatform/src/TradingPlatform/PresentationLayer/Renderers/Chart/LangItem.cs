/*
 * Holds string constants whose text equals their name. Previous_Close and PreviousClose are
 * separate keys, as are DayHigh and DayLow beside Daily_High_Low, so each must be matched by its
 * exact spelling.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class LangItem
    {
        public const string Daily_High_Low = "Daily_High_Low";
        public const string DayHigh = "DayHigh";
        public const string DayLow = "DayLow";
        public const string DayStyle_Old = "DayStyle_Old";
        public const string PrevDaysSettlement = "PrevDaysSettlement";
        public const string Previous_Close = "Previous_Close";
        public const string PreviousClose = "PreviousClose";
        public const string PriceLimit = "PriceLimit";
        public const string PriceRange = "PriceRange";
        public const string Settlement = "Settlement";
    }
}
