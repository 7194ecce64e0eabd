/*
 * Maps a continuous X and Y linearly to pixels for a diagram window, with FminFloatX at the left
 * edge and FminFloatY at the bottom. There is no bar index, so GetBarIndex returns -1,
 * GetBarIndexByScreenX returns 0, and GetScreenX(int) throws.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System;

public class PointsCoverterXY : IPointsConverter
{
    protected EvnorixChartDiagramWindow ww;

    public bool Shifted { get; set; } = false;

    public PointsCoverterXY(EvnorixChartDiagramWindow window)
    {
        ww = window;
    }

    public double GetDataX(double x)
    {
        if (ww.XScale == 0)
            return 0;
        // Shifted adds half a unit before the conversion: with XScale 20, pixel 0 past the left
        // edge gives FminFloatX + 0.5. GetScreenX does not apply this shift.
        return ww.FminFloatX + (x - ww.ClientRectangle.X + (Shifted ? ww.XScale / 2f : 0)) / ww.XScale;
    }

    public double GetDataY(double y)
    {
        if (ww.YScale == 0)
            return 0;

        return (ww.ClientRectangle.Bottom - y) / ww.YScale + ww.FminFloatY;
    }

    public double GetScreenX(double timeX, PointConverterSettings settings = null)
        => ww.ClientRectangle.X + (timeX - ww.FminFloatX) * ww.XScale;

    public double GetScreenY(double priceY) => ww.ClientRectangle.Bottom - (priceY - ww.FminFloatY) * ww.YScale;

    /// <summary>
    /// Faster but less precise if window was resized.
    /// </summary>
    public double GetScreenYFast(double priceY, int bottom) => bottom - (priceY - ww.FminFloatY) * ww.YScale;

    public double GetBarIndex(double i)
    {
        return -1;
    }

    public double GetScreenX(int barIndex) => throw new Exception("This method should never be called for Bubble chart series");

    public double GetBarIndexByScreenX(double screenX)
    {
        return 0;
    }
}
