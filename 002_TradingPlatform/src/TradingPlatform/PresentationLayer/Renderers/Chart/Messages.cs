/*
 * Holds string constants that serve as keys, most with text equal to their name. Two hold values
 * instead: f8F4 holds the "F4" number format and MessageSymbolPercent holds the percent sign.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself, but the percent scale's number format
    /// and sign.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// F4 is the standard fixed-point format with four decimals, so 12.5 becomes "12.5000" and
        /// -0.03 becomes "-0.0300".
        /// </summary>
        public const string f8F4 = "F4";
        public const string MessageAskIndicatorOptions = "MessageAskIndicatorOptions";
        public const string MessageAskLineTextColor = "MessageAskLineTextColor";
        public const string MessageAskTitle = "MessageAskTitle";
        public const string MessageBidIndicatorOptions = "MessageBidIndicatorOptions";
        public const string MessageBidLineTextColor = "MessageBidLineTextColor";
        public const string MessageBidTitle = "MessageBidTitle";
        public const string MessageIndicators = "MessageIndicators";
        public const string MessageLastIndicatorOptions = "MessageLastIndicatorOptions";
        public const string MessageLastTitle = "MessageLastTitle";
        public const string MessageLineColor = "MessageLineColor";
        public const string MessageSelectedLineType = "MessageSelectedLineType";
        public const string MessageSpreadColor = "MessageSpreadColor";
        public const string MessageSpreadType = "MessageSpreadType";
        /// <summary>
        /// Unlike its neighbours, its text is the sign itself rather than the constant's name.
        /// </summary>
        public const string MessageSymbolPercent = "%";
        public const string MessageText = "MessageText";
        public const string MessageTextColor = "MessageTextColor";
        public const string MessageTextLineColor = "MessageTextLineColor";
    }
}
