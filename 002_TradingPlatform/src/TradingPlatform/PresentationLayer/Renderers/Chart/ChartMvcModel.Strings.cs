/*
 * Private string constants for the other parts of the partial ChartMvcModel class: history range
 * names, aggregation names, and setting names, texts and failure messages. Constants are fixed at
 * compile time, and being private they are visible only inside ChartMvcModel. TickAggregationName
 * is the only one taken from the business layer instead of a literal.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// The model's string constants: the names of the allowed history ranges (keys of their texts),
/// the aggregation names the chart styles depend on (they must equal the business layer's
/// HistoryAggregation.Name values), and the names and texts of the model's settings.
/// </summary>
public partial class ChartMvcModel
{
    // History ranges, shortest first; the last one is the longest.
    private const string HistoryRange1Hour = "1 hour";
    private const string HistoryRange3Hours = "3 hours";
    private const string HistoryRange6Hours = "6 hours";
    private const string HistoryRange12Hours = "12 hours";
    private const string HistoryRange1Day = "1 day";
    private const string HistoryRange3Days = "3 days";
    private const string HistoryRange5Days = "5 days";
    private const string HistoryRange10Days = "10 days";
    private const string HistoryRange20Days = "20 days";
    private const string HistoryRange1Month = "1 month";
    private const string HistoryRange3Months = "3 months";
    private const string HistoryRange6Months = "6 months";
    private const string HistoryRange1Year = "1 year";
    private const string HistoryRange3Years = "3 years";
    private const string HistoryRange5Years = "5 years";
    private const string HistoryRange10Years = "10 years";
    private const string HistoryRange20Years = "20 years";
    private const string HistoryRange50Years = "50 years";

    // Aggregation names.
    private const string TimeAggregationName = "Time";
    private const string HeikenAshiAggregationName = "Heiken Ashi";
    private const string RenkoAggregationName = "Renko";
    private const string VolumeAggregationName = "Volume";
    /// <summary>
    /// This value is VolumeHistoryAggregation.WorkType, not a literal, so it follows that constant.
    /// A const can only be set this way because WorkType is itself a compile-time constant.
    /// </summary>
    private const string TickAggregationName = VolumeHistoryAggregation.WorkType;
    private const string RangeBarsAggregationName = "Range bars";
    private const string KagiAggregationName = "Kagi";
    private const string PointsAndFiguresAggregationName = "Points & Figures";

    /// <summary>
    /// The value is the constant's own name through nameof, so renaming the constant also changes
    /// the string.
    /// </summary>
    private const string string_127 = nameof(string_127);

    // Settings.
    private const string DataGroupText = "Data";
    /// <summary>
    /// The chart's settings are localized under this group name.
    /// </summary>
    private const string SettingsLocalizationGroup = "chart.settings";
    /// <summary>
    /// The names below are identifiers. The texts beside them are captions, so "UseCustomTickSize"
    /// is the name and "Use custom tick size" its caption.
    /// </summary>
    private const string ChartDrawingTypeSettingName = "ChartDrawingType";
    private const string AggregationSettingName = "Aggregation";
    private const string RangeSettingName = "Range";
    private const string UseCustomTickSizeSettingName = "UseCustomTickSize";
    private const string CustomTickSizeSettingName = "CustomTickSize";
    private const string CustomTickSizeText = "Custom tick size";
    private const string UseCustomTickSizeText = "Use custom tick size";
    /// <summary>
    /// The message for a failure while reading the model's settings.
    /// </summary>
    private const string SettingsReadFailedMessage = "Chart model settings could not be read";
    private const string ApplicationTimeZoneText = "Application time zone";
    private const string TimeZoneText = "Time zone";
    /// <summary>
    /// The time zone setting has its own name and caption. ApplicationTimeZoneText is a separate
    /// caption.
    /// </summary>
    private const string TimeZoneSettingName = "TimeZone";
    private const string SessionsContainerSettingName = "SessionsContainer";
    private const string ShowAllSessionsText = "Show all sessions";
    private const string ShowAllSessionsSettingName = "ShowAllSessions";
    private const string SessionsText = "Sessions";
    private const string AutomaticSessionsText = "Automatic";
    /// <summary>
    /// These are the bounds of a range, named "From" and "To".
    /// </summary>
    private const string ToSettingName = "To";
    private const string FromSettingName = "From";
    /// <summary>
    /// The message for a failure while applying settings, separate from the one for reading them.
    /// </summary>
    private const string SettingsApplyFailedMessage = "Chart model settings could not be applied";
}

