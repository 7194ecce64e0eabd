/*
 * Collects the chart's text keys as constants in one static class. Callers refer to a key by
 * member name, so a mistyped member fails to compile while the text passed along stays fixed here.
 */
namespace TradingPlatform.PresentationLayer.Plugins;

/// <summary>
/// Keys of the chart's texts (tool titles, volume profile and VWAP settings, drawings storage);
/// each value is the key itself. Also the font family names and the images the chart asks for.
/// </summary>
public static partial class Resources
{
    /// <summary>
    /// A C# identifier cannot begin with a digit, so the period keys begin with an underscore. The
    /// value keeps the same underscore: _15_MIN passes the text _15_MIN.
    /// </summary>
    public const string _15_MIN = "_15_MIN";
    public const string _1_DAY = "_1_DAY";
    public const string _1_HOUR = "_1_HOUR";
    public const string _1_MONTH = "_1_MONTH";
    public const string _1_WEEK = "_1_WEEK";
    public const string _30_MIN = "_30_MIN";
    /// <summary>
    /// The double underscores on both sides belong to the value as well as the name.
    /// </summary>
    public const string __None__ = "__None__";
    /// <summary>
    /// The leading underscore is part of the value here too.
    /// </summary>
    public const string _drawing = "_drawing";
    public const string _this_drawing_is_not_a_DataCacheTool = "_this_drawing_is_not_a_DataCacheTool";
    public const string AnchorPeriods = "AnchorPeriods";
    public const string AnchorType = "AnchorType";
    public const string ApplyToIndicator = "ApplyToIndicator";
    public const string BarPriceType = "BarPriceType";
    public const string CalculateOnEvery = "CalculateOnEvery";
    public const string ComponentName = "ComponentName";
    public const string CurrentSession = "CurrentSession";
    public const string Decrease = "Decrease";
    public const string Deviations = "Deviations";
    public const string Drawings = "Drawings";
    public const string EnablePlugin = "EnablePlugin";
    public const string Failed_to_load_drawings = "Failed_to_load_drawings";
    public const string FillRendererColor = "FillRendererColor";
    public const string FromCurrentDay = "FromCurrentDay";
    public const string FromCurrentYear = "FromCurrentYear";
    public const string FromDate = "FromDate";
    public const string FromExtensionTime = "FromExtensionTime";
    public const string FromTime = "FromTime";
    public const string FromTimePeriod = "FromTimePeriod";
    public const string GannGrid = "GannGrid";
    public const string GannLine = "GannLine";
    public const string Group_drawing_was_not_saved = "Group_drawing_was_not_saved";
    public const string HeadsAndShoulders = "HeadsAndShoulders";
    public const string Hide = "Hide";
    public const string HistogramWidthPercent = "HistogramWidthPercent";
    public const string HorizontalLine = "HorizontalLine";
    public const string Increase = "Increase";
    public const string InfoLine = "InfoLine";
    /// <summary>
    /// These uppercase period keys are separate strings from the underscore period keys, so
    /// YESTERDAY and _1_DAY are never the same key.
    /// </summary>
    public const string LAST_MONTH = "LAST_MONTH";
    public const string LAST_WEEK = "LAST_WEEK";
    public const string LineArrow = "LineArrow";
    /// <summary>
    /// This is the one member whose value differs from its name: the key passed along is LineStyle.
    /// Searching for the text LineStyleName therefore finds no value.
    /// </summary>
    public const string LineStyleName = "LineStyle";
    public const string Logarithmic = "Logarithmic";
    public const string Main = "Main";
    public const string PreviousSessions = "PreviousSessions";
    public const string ProfileField = "ProfileField";
    public const string ProfileRanges = "ProfileRanges";
    public const string Reset = "Reset";
    public const string ResetOnCustomSession = "ResetOnCustomSession";
    public const string Show = "Show";
    public const string ShowMPD = "ShowMPD";
    public const string STDCalcualtionType = "STDCalcualtionType";
    public const string STDMultiplier = "STDMultiplier";
    public const string Type = "Type";
    public const string VerticalLine = "VerticalLine";
    public const string VisibleRange = "VisibleRange";
    /// <summary>
    /// The VWAP_ prefix is part of each of these three values.
    /// </summary>
    public const string VWAP_DeviationAllowance = "VWAP_DeviationAllowance";
    public const string VWAP_ForwardExtensions = "VWAP_ForwardExtensions";
    public const string VWAP_StandardDeviations = "VWAP_StandardDeviations";
    public const string YESTERDAY = "YESTERDAY";
    public const string YVWAPLineStyle = "YVWAPLineStyle";

    /// <summary>
    /// Font families by name.
    /// </summary>
    public static class FontNames
    {
        public const string Ubuntu = "Ubuntu";
    }

    /// <summary>
    /// Glyphs of the chart's pictures, drawn as text in the renderer's glyph font (the no-data
    /// picture is Renderer.NoDataGlyph); the glyph font is not shipped, so each is blank.
    /// </summary>
    public static class Images
    {
        public const string NoCandles256x256 = "";
    }
}
