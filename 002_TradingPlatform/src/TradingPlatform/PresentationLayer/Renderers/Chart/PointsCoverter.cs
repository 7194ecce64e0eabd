/*
 * Converts between pixels and chart data for a bar series, using the window's client rectangle,
 * XScale in pixels per bar, i1 as the bar index at the left edge, and FminFloatY and YScale for
 * price. Time values come from column 0 of the series. FindIndex turns a time into a possibly
 * fractional bar index, and the X methods build on it. Subclasses override the X methods to anchor
 * bars at another edge.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Drawing;

public class PointsCoverter : IPointsConverter
{
    protected ChartWindow ww;
    protected ISeries series;

    public PointsCoverter(ChartWindow ww, ISeries series)
    {
        this.ww = ww;
        this.series = series;
    }

    public virtual double GetDataX(double x)
    {
        Rectangle r = ww.ClientRectangle;
        // The pixel becomes a fractional bar index, rounded to 7 decimals to absorb floating-point
        // error. With X 0, XScale 10 and i1 5, pixel 25 gives 7.5, which is halfway between the
        // times of bars 7 and 8. An index outside the series returns 0.
        double fi1 = Math.Round((x - r.X) / ww.XScale + ww.i1, 7);
        int i = (int)fi1;
        if (i < 0 || i >= series.Count)
            return 0;
        if (fi1 == i || i == series.Count - 1)
            return series.GetValue(i, 0);

        double current = series.GetValue(i, 0);
        double next = series.GetValue(i + 1, 0);
        return current + (next - current) * (fi1 - i);
    }

    public virtual double GetDataY(double y)
    {
        if (ww.YScale == 0)
            return 0;
        // Inverse of GetScreenY; a zero YScale returns 0 instead of dividing.
        return (ww.ClientRectangle.Bottom - y) / ww.YScale + ww.FminFloatY;
    }

    public virtual double GetScreenX(double timeX, PointConverterSettings settings = null)
    {
        Rectangle r = ww.ClientRectangle;
        double index = this.FindIndex(timeX);
        // A time not found in the series maps to pixel 0.
        if (index == -1)
            return 0;

        return r.X + (index - ww.i1) * ww.XScale;
    }

    public virtual double GetScreenY(double priceY) => ww.ClientRectangle.Bottom - (priceY - ww.FminFloatY) * ww.YScale;

    /// <summary>
    /// Faster but less precise if window was resized.
    /// </summary>
    public double GetScreenYFast(double priceY, int bottom) => bottom - (priceY - ww.FminFloatY) * ww.YScale;

    public virtual double GetBarIndex(double timeX)
        => this.FindIndex(timeX);

    public virtual double GetScreenX(int barIndex)
    {
        Rectangle r = ww.ClientRectangle;
        var index = barIndex;
        if (index == -1)
            return 0;

        return r.X + (index - ww.i1) * ww.XScale;
    }

    /// <summary>
    /// Measures from the right edge; when i1 is below im, the index is shifted by im - i1. Returns
    /// -1 outside the series, otherwise a fractional index.
    /// </summary>
    public double GetBarIndexByScreenX(double screenX)
    {
        Rectangle r = ww.ClientRectangle;
        double fi1 = Math.Round(ww.i1 - (r.Right - screenX) / ww.XScale, 7);
        if (ww.i1 < ww.im)
            fi1 = ww.im - ww.i1 + fi1;
        int i = (int)fi1;
        if (i < 0 || i >= series.Count)
            return -1;
        return fi1;
    }

    /// <summary>
    /// Linear scan that expects column 0 in ascending order. It returns an exact index on a match,
    /// or an interpolated fraction between neighbours; for times 100 and 200, the value 150 gives
    /// 0.5. prev keeps each time from being read twice. A value outside the first..last range gives
    /// -1, and a one-point series matches only its own time.
    /// </summary>
    protected double FindIndex(double value)
    {
        int count = series.Count;
        double prev = 0;
        for (int i = 0; i < count - 1; i++)
        {
            double current;
            if (i == 0)
                current = series.GetValue(i, 0);
            else
                current = prev;

            if (value == current)
                return i;

            prev = series.GetValue(i + 1, 0);
            double next = prev;

            if (value == next)
                return i + 1;

            if ((current < value) && (value < next))
                return i + (value - current) / (next - current);
        }

        if ((count == 1) && (value == series.GetValue(0, 0)))
            return 0;

        return -1;
    }
}
