/*
 * Gives fixed strings used as ladder keys, rule names, key suffixes, tags and order texts. Each
 * method returns a string literal equal to its own name.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Scalper
{
    /// <summary>
    /// Keys and texts of the ladder's trade objects; each value is its own name (the text resources
    /// are not shipped).
    /// </summary>
    internal static class Texts
    {
        public static string DefaultFontName() => "DefaultFontName";
        public static string DefaultOrderText() => "DefaultOrderText";
        public static string DragOrderRuleName() => "DragOrderRuleName";
        /// <summary>
        /// This returns the whole word and not a single character, so any id joined with it
        /// contains that word in full.
        /// </summary>
        public static string IdSeparator() => "IdSeparator";
        public static string LimitOrderText() => "LimitOrderText";
        public static string ModifyOrderRuleName() => "ModifyOrderRuleName";
        public static string StopLimitOrderText() => "StopLimitOrderText";
        public static string StopLossKeySuffix() => "StopLossKeySuffix";
        public static string StopLossTag() => "StopLossTag";
        public static string StopLossTakeProfitKeySuffix() => "StopLossTakeProfitKeySuffix";
        public static string StopOrderText() => "StopOrderText";
        public static string TakeProfitKeySuffix() => "TakeProfitKeySuffix";
        public static string TakeProfitTag() => "TakeProfitTag";
        public static string TrailingStopOrderText() => "TrailingStopOrderText";
    }
}
