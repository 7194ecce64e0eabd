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
    private const string string_101 = "1 hour";
    private const string string_102 = "3 hours";
    private const string string_103 = "6 hours";
    private const string string_104 = "12 hours";
    private const string string_105 = "1 day";
    private const string string_106 = "3 days";
    private const string string_107 = "5 days";
    private const string string_108 = "10 days";
    private const string string_109 = "20 days";
    private const string string_110 = "1 month";
    private const string string_111 = "3 months";
    private const string string_112 = "6 months";
    private const string string_113 = "1 year";
    private const string string_114 = "3 years";
    private const string string_115 = "5 years";
    private const string string_116 = "10 years";
    private const string string_117 = "20 years";
    private const string string_100 = "50 years";

    // Aggregation names.
    private const string string_118 = "Time";
    private const string string_119 = "Heiken Ashi";
    private const string string_120 = "Renko";
    private const string string_122 = "Volume";
    private const string string_123 = VolumeHistoryAggregation.WorkType;
    private const string string_81 = "Range bars";
    private const string string_82 = "Kagi";
    private const string string_83 = "Points & Figures";

    private const string string_127 = nameof(string_127);

    // Settings.
    private const string string_128 = "Data";
    private const string string_129 = "chart.settings";
    private const string string_130 = "ChartDrawingType";
    private const string string_131 = "Aggregation";
    private const string string_133 = "Range";
    private const string string_136 = "UseCustomTickSize";
    private const string string_137 = "CustomTickSize";
    private const string string_139 = "Custom tick size";
    private const string string_140 = "Use custom tick size";
    private const string string_141 = "Chart model settings could not be read";
    private const string string_145 = "Application time zone";
    private const string string_146 = "Time zone";
    private const string string_147 = "TimeZone";
    private const string string_148 = "SessionsContainer";
    private const string string_149 = "Show all sessions";
    private const string string_150 = "ShowAllSessions";
    private const string string_151 = "Sessions";
    private const string string_152 = "Automatic";
    private const string string_154 = "To";
    private const string string_155 = "From";
    private const string string_156 = "Chart model settings could not be applied";
}

