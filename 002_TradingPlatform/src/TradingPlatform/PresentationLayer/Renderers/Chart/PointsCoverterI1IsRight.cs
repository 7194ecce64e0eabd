/*
 * Same conversions as PointsCoverter, but i1 is the bar at the right edge. GetScreenX returns
 * Right - (i1 - index) * XScale: with Right 500, XScale 10 and i1 50, bar 48 is at pixel 480. When
 * im exceeds i1, every bar moves left by (im - i1) bars; this shift is clamped at zero. GetDataX
 * applies the matching shift in reverse.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;
using System.Drawing;

public class PointsCoverterI1IsRight : PointsCoverter
{
    public PointsCoverterI1IsRight(ChartWindow ww, ISeries series) : base(ww, series)
    {
    }

    public override double GetDataX(double x)
    {
        Rectangle r = ww.ClientRectangle;
        double fi1 = Math.Round(ww.i1 - (r.Right - x) / ww.XScale, 7);
        if (ww.i1 < ww.im)
            fi1 = ww.im - ww.i1 + fi1;
        int i = (int)fi1;
        if (i < 0 || i >= series.Count)
            return 0;
        if (fi1 == i || i == series.Count - 1)
            return series.GetValue(i, 0);

        double current = series.GetValue(i, 0);
        double next = series.GetValue(i + 1, 0);
        return current + (next - current) * (fi1 - i);
    }

    public override double GetScreenX(double dataX, PointConverterSettings settings = null)
    {
        Rectangle r = ww.ClientRectangle;
        double index = this.FindIndex(dataX);
        if (index == -1)
            return 0;

        double add2Right = (ww.im - ww.i1) * ww.XScale;
        if (add2Right < 0)
            add2Right = 0;
        return r.Right - (ww.i1 - index) * ww.XScale - add2Right;
    }

    public override double GetScreenX(int barIndex)
    {
        Rectangle r = ww.ClientRectangle;
        var index = barIndex;
        if (index == -1)
            return 0;

        double add2Right = (ww.im - ww.i1) * ww.XScale;
        if (add2Right < 0)
            add2Right = 0;
        return r.Right - (ww.i1 - index) * ww.XScale - add2Right;
    }

    public override double GetBarIndex(double timeX)
        => this.FindIndex(timeX);
}
