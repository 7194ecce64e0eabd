/*
 * A horizontal number scale whose step comes from a coarser table and never falls below one unit.
 * Its labels use the series' legend formatter when the series has one.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartCumulativeScaleRenderer : ChartNumberHorizontalScaleRenderer
{
    private static double[] cumulativeSteps = new double[20]
    {
        10000000.0, 5000000.0, 1000000.0, 500000.0, 100000.0, 50000.0, 20000.0, 10000.0, 5000.0, 2000.0,
        1000.0, 500.0, 200.0, 100.0, 50.0, 20.0, 10.0, 5.0, 1.0, 1E-07
    };

    /// <summary>
    /// A Series that does not implement IChartLegendSeries makes this getter throw
    /// InvalidCastException.
    /// </summary>
    public IChartLegendSeries LegendSeries => (IChartLegendSeries)(Series);

    protected override double[] FixedSteps => cumulativeSteps;

    /// <summary>
    /// Ignores the itemheight and minChange passed in and always asks the base for one step per 50
    /// pixels. Example: a 0 to 5 range on 500 px gives a raw 0.5, which snaps to the 1E-07 entry;
    /// anything still below 1 after rounding becomes 1.
    /// </summary>
    protected override double CalcStep(double maxV, double minV, double maxC, double minC, int itemheight = 38, decimal? minChange = null)
    {
        var step = base.CalcStep(maxV, minV, maxC, minC, 50);
        if (!(step < 1.0))
        {
            return step;
        }

        return 1.0;
    }

    /// <summary>
    /// The axis argument is not forwarded, so the fallback formats with the Y-axis format string.
    /// </summary>
    protected override string FormatValue(double value, AxisTypes axis = AxisTypes.AxisY)
    {
        if (Series is IChartLegend chartLegend)
        {
            return chartLegend.Formatter.FormatValue(0, value);
        }

        return base.FormatValue(value);
    }

    public ChartCumulativeScaleRenderer(ChartNumberScaleRendererSettings settings)
        : base(settings)
    {
    }
}
