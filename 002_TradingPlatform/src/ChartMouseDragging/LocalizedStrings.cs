/*
 * Each method returns a fixed string literal, so every call yields the same interned instance and
 * no lookup happens; where a caller shows a key method's result, the key's own text is what
 * appears.
 */
namespace ChartMouseDragging
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself, but the glyphs of the missing icon
    /// font, which are blank, the range separator and the value format.
    /// </summary>
    public static class LocalizedStrings
    {
        /// <summary>
        /// These are methods rather than constants, so callers in other assemblies read the value
        /// at run time instead of embedding it when they are built.
        /// </summary>
        public static string AbsoluteChangeLabel() => "AbsoluteChangeLabel";
        public static string BarDurationLabel() => "BarDurationLabel";
        public static string BuyVolumeLabel() => "BuyVolumeLabel";
        public static string CloseGlyph() => "";
        public static string CollapseGlyph() => "";
        public static string CountBarsLabel() => "CountBarsLabel";
        public static string DataRangeLabel() => "DataRangeLabel";
        public static string DeltaLabel() => "DeltaLabel";
        public static string ElementsSettingName() => "ElementsSettingName";
        public static string InformationGroupName() => "InformationGroupName";
        public static string OffsetLabel() => "OffsetLabel";
        public static string PriceChangeLabel() => "PriceChangeLabel";
        public static string PriceRangeLabel() => "PriceRangeLabel";
        /// <summary>
        /// Text placed between a range's two ends; joining the ends 10 and 20 around it reads "10 -
        /// 20".
        /// </summary>
        public static string RangeSeparator() => " - ";
        public static string SellVolumeLabel() => "SellVolumeLabel";
        public static string SettingsContext() => "SettingsContext";
        public static string StopLossCaption() => "StopLossCaption";
        public static string TakeProfitCaption() => "TakeProfitCaption";
        public static string TotalVolumeLabel() => "TotalVolumeLabel";
        public static string TradesLabel() => "TradesLabel";
        public static string UncollapseGlyph() => "";
        /// <summary>
        /// A standard .NET numeric format string for fixed-point with two decimals: under a culture
        /// that uses a dot, 3.14159 formats as "3.14" and 2 as "2.00".
        /// </summary>
        public static string ValueFormat() => "F2";
        public static string VolumeAnalysisErrorMessage() => "VolumeAnalysisErrorMessage";
        public static string VolumeAnalysisNotLoadedMessage() => "VolumeAnalysisNotLoadedMessage";
        public static string VolumeLabel() => "VolumeLabel";
        public static string WarningCaption() => "WarningCaption";
    }
}
