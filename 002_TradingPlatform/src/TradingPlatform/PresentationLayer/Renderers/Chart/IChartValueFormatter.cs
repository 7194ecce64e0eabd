/*
 * Formats chart values per level, separately for legend text and value text.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface IChartValueFormatter
    {
        string FormatLegend(int level, double value);
        string FormatValue(int level, double value);
    }
}
