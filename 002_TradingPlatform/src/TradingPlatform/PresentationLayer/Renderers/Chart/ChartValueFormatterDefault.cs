/*
 * Formats both legend and scale values with the current culture's double.ToString, ignoring level.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;
public class ChartValueFormatterDefault : IChartValueFormatter
{
    #region Public use methods

    public virtual string FormatLegend(int level, double value)
        => value.ToString();

    public virtual string FormatValue(int level, double value)
        => value.ToString();

    #endregion
}
