/*
 * Chart setting and command keys. Each value equals its constant's name, listed alphabetically.
 * These are consts, so their values are copied into calling code at compile time. Changing one
 * requires rebuilding the callers.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class strings
    {
        public const string DisplayCountDown = "DisplayCountDown";
        public const string DisplayDayHighLow = "DisplayDayHighLow";
        public const string DisplayQuickOE = "DisplayQuickOE";
        public const string DisplaySymbolDescription = "DisplaySymbolDescription";
        public const string DisplayTimeToNextBar = "DisplayTimeToNextBar";
        public const string DisplayWindow = "DisplayWindow";
        public const string FitDrawings = "FitDrawings";
        public const string FitIndicators = "FitIndicators";
        public const string FitOrders = "FitOrders";
        public const string FitVWAP = "FitVWAP";
        public const string PreviousCloseLine = "PreviousCloseLine";
        /// <summary>
        /// Constants.PriceRange has the same value, so the two keys compare equal.
        /// </summary>
        public const string PriceRange = "PriceRange";
        public const string ShowGridOnPriceScale = "ShowGridOnPriceScale";
        public const string ShowGridOnTimeScale = "ShowGridOnTimeScale";
        public const string ShowInfoWindow = "ShowInfoWindow";
        public const string ShowObjectsToolbar = "ShowObjectsToolbar";
        public const string ShowToolbar = "ShowToolbar";
        public const string ShowTradingToolbar = "ShowTradingToolbar";
        public const string ShowVolumeAnalysisToolbar = "ShowVolumeAnalysisToolbar";
        public const string TimeAndSales = "TimeAndSales";
        /// <summary>
        /// The last key in the list.
        /// </summary>
        public const string Volume = "Volume";
    }
}
