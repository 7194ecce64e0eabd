/*
 * Holds string constants whose text equals their name, and each is matched by that exact spelling.
 * ShowAll, HideAll and the group names are plain texts with no behaviour here. Renaming a constant
 * while keeping its text changes nothing at runtime, but editing a text changes every lookup that
 * uses it.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class LocKey
    {
        public const string AdditionalElements = "AdditionalElements";
        public const string ChangeHistoryType = "ChangeHistoryType";
        public const string ChangeRollover = "ChangeRollover";
        public const string ChangingChartStyle = "ChangingChartStyle";
        public const string ChangingRange = "ChangingRange";
        public const string ChartDrawings = "ChartDrawings";
        public const string ChartIndicators = "ChartIndicators";
        public const string ChartOverlays = "ChartOverlays";
        public const string GannDrawings = "GannDrawings";
        public const string HideAll = "HideAll";
        public const string LinesHorizontalLines = "LinesHorizontalLines";
        public const string ParallelChannels = "ParallelChannels";
        public const string Patterns = "Patterns";
        public const string RetracementsProjections = "RetracementsProjections";
        public const string ShowAll = "ShowAll";
        public const string SpecialLines = "SpecialLines";
        public const string View = "View";
    }
}
