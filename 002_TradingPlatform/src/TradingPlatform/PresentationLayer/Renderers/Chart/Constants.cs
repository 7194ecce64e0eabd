/*
 * Chart keys, mostly string constants whose value is their own name, with some keys added after
 * the alphabetical list. The exceptions are the last three: a date format, the "Type" element name
 * and a full type name. Being consts, the values are inlined into callers.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// These keys belong to the actions container: add, its tooltip, expand, and the empty-list
        /// message.
        /// </summary>
        public const string Actions_Container_Add = "Actions_Container_Add";
        public const string Actions_Container_Add_Tooltip = "Actions_Container_Add_Tooltip";
        public const string Actions_Container_Expand = "Actions_Container_Expand";
        public const string Actions_Container_ListIsEmpty = "Actions_Container_ListIsEmpty";
        public const string AreaColors = "AreaColors";
        public const string AreaColorsTitle = "AreaColorsTitle";
        public const string BackgroundColor = "BackgroundColor";
        public const string Border = "Border";
        public const string ChartOverlays = "ChartOverlays";
        public const string ChartWindow = "ChartWindow";
        public const string ChartWindowContainer = "ChartWindowContainer";
        public const string Color = "Color";
        public const string ColorDown = "ColorDown";
        public const string Colors = "Colors";
        public const string ColorsTitle = "ColorsTitle";
        public const string ColorTitle = "ColorTitle";
        public const string ColorUp = "ColorUp";
        public const string DesignGroup = "DesignGroup";
        /// <summary>
        /// Error message keys, one per failing step.
        /// </summary>
        public const string ErrorToAddIndicatorsFromSettings = "ErrorToAddIndicatorsFromSettings";
        public const string ErrorToAddWindows = "ErrorToAddWindows";
        public const string ErrorToCreateIndicator = "ErrorToCreateIndicator";
        public const string ErrorToCreateOverlays = "ErrorToCreateOverlays";
        public const string ErrorToSaveWindows = "ErrorToSaveWindows";
        public const string Extensions = "Extensions";
        public const string Font = "Font";
        public const string FontTool = "FontTool";
        /// <summary>
        /// The free and paid indicator keys come in three forms each: plain, PR and VA.
        /// </summary>
        public const string FreeIndicators = "FreeIndicators";
        public const string FreePRIndicators = "FreePRIndicators";
        public const string FreeVAIndicators = "FreeVAIndicators";
        /// <summary>
        /// The value keeps the lower-case first letter, the same as the name. Text comparisons that
        /// respect case must use it exactly.
        /// </summary>
        public const string halfWidth = "halfWidth";
        public const string IndicatorCustomName = "IndicatorCustomName";
        public const string IndicatorPositionSettingItemName = "IndicatorPositionSettingItemName";
        public const string IndicatorRendererParametersSettingItemGroupName = "IndicatorRendererParametersSettingItemGroupName";
        public const string IndicatorsRenderer = "IndicatorsRenderer";
        public const string LabelPosition = "LabelPosition";
        public const string LabelPositionTitle = "LabelPositionTitle";
        public const string LabelView = "LabelView";
        public const string LabelViewTitle = "LabelViewTitle";
        public const string Levels = "Levels";
        public const string Long = "Long";
        public const string MiddleLine = "MiddleLine";
        public const string Mode = "Mode";
        public const string None = "None";
        public const string Output = "Output";
        public const string Overlay = "Overlay";
        public const string PaidIndicators = "PaidIndicators";
        public const string PaidPRIndicators = "PaidPRIndicators";
        public const string PaidVAIndicators = "PaidVAIndicators";
        public const string PlateRenderer = "PlateRenderer";
        public const string PlateRenderers = "PlateRenderers";
        public const string Price = "Price";
        public const string PriceLabel = "PriceLabel";
        public const string PriceLabelStyle = "PriceLabelStyle";
        /// <summary>
        /// Its value matches strings.PriceRange in the General commands namespace.
        /// </summary>
        public const string PriceRange = "PriceRange";
        public const string PriceTargets = "PriceTargets";
        public const string PriceTargetsMode = "PriceTargetsMode";
        public const string rightSideAlignment = "rightSideAlignment";
        public const string Short = "Short";
        public const string ShowLeft = "ShowLeft";
        public const string ShowRight = "ShowRight";
        public const string StopLoss = "StopLoss";
        public const string StopLossTitle = "StopLossTitle";
        public const string TakeProfit = "TakeProfit";
        public const string TakeProfitTitle = "TakeProfitTitle";
        public const string Tools = "Tools";
        public const string TopPoint = "TopPoint";
        /// <summary>
        /// These are the unsupported-indicator keys for PR and VA, paired with the Free and Paid PR
        /// and VA keys above.
        /// </summary>
        public const string UnsupportedIndicatorPR = "UnsupportedIndicatorPR";
        public const string UnsupportedIndicatorVA = "UnsupportedIndicatorVA";
        public const string Value = "Value";
        public const string VendorName = "VendorName";
        public const string VolumeAnalysis = "VolumeAnalysis";
        /// <summary>
        /// Percent through Right are appended after the alphabetical list. The order of consts has
        /// no effect.
        /// </summary>
        public const string Percent = "Percent";
        public const string SeparatorColumn = "SeparatorColumn";
        public const string Ticks = "Ticks";
        public const string Left = "Left";
        public const string Right = "Right";
        /// <summary>
        /// The SQL date format that a picked date is stored in as text.
        /// </summary>
        public const string DefaultSqlDateTimeToStringFormatNet = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// The element that a setting item's XML names its type in, and the type a hotkey list writes
        /// there (SettingItem.ToXElement writes the item's type name).
        /// </summary>
        public const string TypeAttribute = "Type";
        /// <summary>
        /// This must spell the class's namespace and name exactly, because it is compared with the
        /// type name written into the XML. Renaming or moving the class breaks the match.
        /// </summary>
        public const string HotkeyType = "TradingPlatform.BusinessLayer.SettingItemHotkeyList";
    }
}
