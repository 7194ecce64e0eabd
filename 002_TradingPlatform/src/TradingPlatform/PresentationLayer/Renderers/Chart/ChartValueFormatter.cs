/*
 * Formats chart values through caller-supplied delegates, one for legends and one for values. With
 * the one-argument constructor, both paths use the same delegate. Both methods are virtual, so
 * subclasses can bypass the delegates.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;

public class ChartValueFormatter : IChartValueFormatter
{
    private Func<int, double, string> LegendValueFormatter;
    private Func<int, double, string> ValueFormatter;

    public ChartValueFormatter(Func<int, double, string> legendFormatter)
    {
        LegendValueFormatter = legendFormatter;
        ValueFormatter = legendFormatter;
    }

    public ChartValueFormatter(Func<int, double, string> legendFormatter, Func<int, double, string> valueFormatter)
    {
        LegendValueFormatter = legendFormatter;
        ValueFormatter = valueFormatter;
    }

    #region Public use methods

    public virtual string FormatLegend(int level, double value)
        => LegendValueFormatter.Invoke(level, value);

    public virtual string FormatValue(int level, double value)
        => ValueFormatter.Invoke(level, value);

    #endregion
}
