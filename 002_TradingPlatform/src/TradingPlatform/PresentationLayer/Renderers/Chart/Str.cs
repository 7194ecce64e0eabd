/*
 * Holds the chart's setting and option keys as public string constants whose values equal their
 * identifiers, casing included, so barDrawing and settingTab_Main keep their lower-case and
 * underscored forms in the text. Because they are const, each value is copied into every compiled
 * caller: a changed value reaches other assemblies only once they are rebuilt, and the constants
 * can serve in switch cases and attribute arguments. Every value matches a distinct identifier, so
 * no two constants share a text, and keeping that match keeps the keys unique.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class Str
    {
        /// <summary>
        /// Advanced, Auto, Manual, Log, Original, Percentage and Pixels are short, generic texts.
        /// String equality in C# is ordinal and case-sensitive, so "Auto" and "auto" would not
        /// match.
        /// </summary>
        public const string Advanced = "Advanced";
        public const string Auto = "Auto";
        public const string AutoManualScaleSwitcher = "AutoManualScaleSwitcher";
        public const string barColorSettingsItem = "barColorSettingsItem";
        public const string barDrawing = "barDrawing";
        public const string barDrawingTypes = "barDrawingTypes";
        public const string barLineColorSettingsItem = "barLineColorSettingsItem";
        public const string barsUpDownColor = "barsUpDownColor";
        public const string BottomColor = "BottomColor";
        public const string ByChartWindow = "ByChartWindow";
        public const string ByFirstVisibleCandlestick = "ByFirstVisibleCandlestick";
        public const string ByInstrumentCandlestick = "ByInstrumentCandlestick";
        public const string CashItemSeriesBasisType = "CashItemSeriesBasisType";
        public const string ChartCashItemSeriesBasisType = "ChartCashItemSeriesBasisType";
        public const string ChartCashItemSeriesDataType = "ChartCashItemSeriesDataType";
        public const string ChartID = "ChartID";
        public const string ChartLogCashItemSeriesBase = "ChartLogCashItemSeriesBase";
        public const string ChartRightMargin = "ChartRightMargin";
        public const string ChartRightMarginMeasurement = "ChartRightMarginMeasurement";
        public const string ChartWindowScaleBehavior = "ChartWindowScaleBehavior";
        /// <summary>
        /// DrawingsMaximumMinimum and VolumeAnalysisMaximumMinimum, together with the four
        /// UseInAutoScale keys, are separate texts for drawings, indicators, orders and volume
        /// analysis, so each source has its own key.
        /// </summary>
        public const string DrawingsMaximumMinimum = "DrawingsMaximumMinimum";
        public const string DrawingsUseInAutoScale = "DrawingsUseInAutoScale";
        public const string IndicatorsUseInAutoScale = "IndicatorsUseInAutoScale";
        public const string lineAndFill_Strg = "lineAndFill_Strg";
        public const string lineWidthSettingsItem = "lineWidthSettingsItem";
        public const string Log = "Log";
        public const string LogArithmBase = "LogArithmBase";
        public const string mainSettingItemsDataSource = "mainSettingItemsDataSource";
        /// <summary>
        /// MainWindowTop, MainWindowBottom and their Margin-suffixed forms are four distinct texts,
        /// so a Margin key never equals its base key.
        /// </summary>
        public const string MainWindowBottom = "MainWindowBottom";
        public const string MainWindowBottomMargin = "MainWindowBottomMargin";
        public const string MainWindowTop = "MainWindowTop";
        public const string MainWindowTopMargin = "MainWindowTopMargin";
        public const string Manual = "Manual";
        public const string MarginMeasurement = "MarginMeasurement";
        public const string MarketWatchNumberRecordsDisplayedMemory = "MarketWatchNumberRecordsDisplayedMemory";
        public const string MouseWheelAction = "MouseWheelAction";
        public const string oneTickLastLineOutlineColorSettingsItem = "oneTickLastLineOutlineColorSettingsItem";
        public const string OrdersUseInAutoScale = "OrdersUseInAutoScale";
        public const string Original = "Original";
        public const string Percentage = "Percentage";
        public const string Pixels = "Pixels";
        public const string PlatesAlignMode = "PlatesAlignMode";
        public const string PriceScale = "PriceScale";
        public const string Renderers = "Renderers";
        public const string RightMargin = "RightMargin";
        public const string Scale = "Scale";
        public const string SemiAutoReset = "SemiAutoReset";
        public const string SemiAutoScroll = "SemiAutoScroll";
        /// <summary>
        /// The settingColor_, settingTab_ and settingWithDot_ values keep the identifiers' prefixes
        /// and underscores letter for letter, so any code that spells the key out must match them
        /// exactly.
        /// </summary>
        public const string settingColor_Ask_Strg = "settingColor_Ask_Strg";
        public const string settingColor_Bid_Strg = "settingColor_Bid_Strg";
        public const string settingColor_LineChart = "settingColor_LineChart";
        public const string settingTab_BarHL = "settingTab_BarHL";
        public const string settingTab_Fill_Buy_Strg = "settingTab_Fill_Buy_Strg";
        public const string settingTab_Fill_Sell_Strg = "settingTab_Fill_Sell_Strg";
        public const string settingTab_Main = "settingTab_Main";
        public const string settingTab_Wick_HL = "settingTab_Wick_HL";
        public const string settingTab_Wick_Smpl = "settingTab_Wick_Smpl";
        public const string settingWithDot_Strg = "settingWithDot_Strg";
        public const string solidPriceColorBrushColor = "solidPriceColorBrushColor";
        public const string tickBidAskPriceColorSettingsItem = "tickBidAskPriceColorSettingsItem";
        public const string TopColor = "TopColor";
        public const string VolumeAnalysis = "VolumeAnalysis";
        public const string VolumeAnalysisMaximumMinimum = "VolumeAnalysisMaximumMinimum";
        public const string VolumeAnalysisUseInAutoScale = "VolumeAnalysisUseInAutoScale";
        public const string wick_High_LowColorSettingItem = "wick_High_LowColorSettingItem";
        public const string wickColorSettingsItem = "wickColorSettingsItem";
    }
}
