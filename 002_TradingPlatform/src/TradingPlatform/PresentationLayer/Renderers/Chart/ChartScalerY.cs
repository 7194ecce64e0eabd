/*
 * Finds the vertical range of one series by scanning every point and every value column from index
 * 1 onward, ignoring the visible window. Returns false on a null or empty series. After Dispose
 * the series is null, so later calls also return false.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using TradingPlatform.BusinessLayer;

public class ChartScalerY : IChartScaler
{
    private ISeries series;

    public ChartScalerY(ISeries serie)
    {
        this.series = serie;
    }

    public bool FindMinMax(out double min, out double max, ChartWindow window)
    {
        min = double.MaxValue;
        max = double.MinValue;

        if (series == null || series.Count == 0 || series.Length == 0)
            return false;

        for (int j = 0; j < series.Count; j++)
            for (int i = 1; i < series.Length; i++)
            {
                var tmpValue = series.GetValue(j, i);
                min = Math.Min(min, tmpValue);
                max = Math.Max(max, tmpValue);
            }

        return true;
    }

    public void Dispose()
    {
        series = null;
    }
}
