/*
 * Gathers the ladder column setting keys and label keys as constants. Code names a key by its
 * member, so a mistyped member fails to compile.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Model.Columns
{
    /// <summary>
    /// Setting keys and texts of the ladder columns; each value is its own name.
    /// </summary>
    internal static class PublicLocalizationKeys
    {
        public const string CbUsingSettingsForm = "CbUsingSettingsForm";
        public const string LbColorTextBackColor = "LbColorTextBackColor";
        public const string LbColorTextForeColor = "LbColorTextForeColor";
        public const string LbFontForeColorGeneral = "LbFontForeColorGeneral";
        public const string LbGetDataFromClosingEvent = "LbGetDataFromClosingEvent";
        public const string LbWithPercent = "LbWithPercent";
        /// <summary>
        /// LblAligment and LblAligmentOfContent share a prefix but are separate keys.
        /// </summary>
        public const string LblAligment = "LblAligment";
        public const string LblAligmentOfContent = "LblAligmentOfContent";
        public const string LblBackGroudColor = "LblBackGroudColor";
        public const string LblColor = "LblColor";
        public const string LblColorTextColor = "LblColorTextColor";
        public const string LblCustomIndent = "LblCustomIndent";
        public const string LblEnabled = "LblEnabled";
        public const string LblFitAllColumnsWidthToContent = "LblFitAllColumnsWidthToContent";
        public const string LblFitColumnWidthToTheContent = "LblFitColumnWidthToTheContent";
        public const string LblFont = "LblFont";
        public const string LblForeGroundColor = "LblForeGroundColor";
        public const string LblMinimalColumnWidth = "LblMinimalColumnWidth";
        /// <summary>
        /// The trailing 1 is part of the value, so this key never equals LblMinimalColumnWidth.
        /// </summary>
        public const string LblMinimalColumnWidth1 = "LblMinimalColumnWidth1";
        public const string LblSetWidth = "LblSetWidth";
        public const string LblValue = "LblValue";
        public const string LblWidthOfVisibleArea = "LblWidthOfVisibleArea";
        /// <summary>
        /// The trailing 1 is part of the value, so this key never equals LblWidthOfVisibleArea.
        /// </summary>
        public const string LblWidthOfVisibleArea1 = "LblWidthOfVisibleArea1";
        public const string LoCord = "LoCord";
        public const string OnClosePluginHandler = "OnClosePluginHandler";
        public const string PbSize = "PbSize";
    }
}
