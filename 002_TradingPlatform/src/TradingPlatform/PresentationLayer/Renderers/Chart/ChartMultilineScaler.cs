/*
 * Computes the vertical range for several line series, counting only what is visible between the
 * data X values at the client rectangle's left and right edges. Each point inside the window adds
 * every value column from index 1 onward. Where a segment crosses an edge, the Y value
 * interpolated at that edge is added as well, so a line that leaves the window still sets the
 * scale where it is cut. CalcMiMax does this interpolation.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Collections.Generic;

public class ChartMultilineScaler : IChartScaler
{
    private List<ChartBaseSeries> series;

    public ChartMultilineScaler(List<ChartBaseSeries> series)
    {
        this.series = series;
    }

    /// <summary>
    /// Always returns true, even when no series added anything; min then stays double.MaxValue and
    /// max stays double.MinValue. containsPointBefore starts as true, and the j &gt; 0 checks stop
    /// index 0 from interpolating against a point before it.
    /// </summary>
    public bool FindMinMax(out double min, out double max, ChartWindow window)
    {
        min = double.MaxValue;
        max = double.MinValue;
        double minX = window.PointsConverter.GetDataX(window.ClientRectangle.X);
        double maxX = window.PointsConverter.GetDataX(window.ClientRectangle.Right);
        foreach (var currentSeries in series)
        {
            if (currentSeries.Count == 0)
                continue;
            bool containsPointBefore = true;
            for (int j = 0; j < currentSeries.Count; j++)
            {
                bool containsPoint = window.IsContainX(currentSeries, j);
                if (!containsPoint)
                {
                    // Previous point visible, this one not: the line leaves at the right edge, so
                    // its value at maxX is added.
                    if (containsPointBefore && j > 0)
                        CalcMiMax(currentSeries, j, maxX, ref min, ref max);
                    else if (!containsPointBefore && j > 0)
                        if (currentSeries.GetValue(j, 0) > maxX && currentSeries.GetValue(j - 1, 0) < minX)
                        {
                            CalcMiMax(currentSeries, j, minX, ref min, ref max);
                            CalcMiMax(currentSeries, j, maxX, ref min, ref max);
                        }

                    containsPointBefore = false;
                }
                else
                {
                    for (int i = 1; i < currentSeries.Length; i++)
                    {
                        double tmpValue = currentSeries.GetValue(j, i);
                        min = Math.Min(min, tmpValue);
                        max = Math.Max(max, tmpValue);
                        // Sits inside the column loop, so the same left-edge value is added once
                        // per column, which gives the same min and max as adding it once.
                        if (!containsPointBefore && j > 0)
                            CalcMiMax(currentSeries, j, minX, ref min, ref max);
                    }
                    containsPointBefore = true;
                }

            }
        }

        return true;
    }

    /// <summary>
    /// Linear interpolation of column 1 at x between points j - 1 and j, with column 0 as X. For
    /// example, (10, 100) and (20, 200) at x = 15 give 100 + 5 * 100 / 10 = 150.
    /// </summary>
    private void CalcMiMax(ChartBaseSeries series, int j, double x, ref double min, ref double max)
    {
        double x0 = series.GetValue(j - 1, 0);
        double y0 = series.GetValue(j - 1, 1);
        double x1 = series.GetValue(j, 0);
        double y1 = series.GetValue(j, 1);
        double val = y0 + ((x - x0) * (y1 - y0)) / (x1 - x0);

        min = Math.Min(min, val);
        max = Math.Max(max, val);
    }

    /// <summary>
    /// Empties the same list object that was passed to the constructor, so the caller's list is
    /// cleared too.
    /// </summary>
    public void Dispose()
    {
        series.Clear();
    }
}
