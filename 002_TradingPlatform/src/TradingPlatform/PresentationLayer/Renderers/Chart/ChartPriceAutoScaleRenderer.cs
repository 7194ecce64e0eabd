/*
 * Draws nothing; it sets the window's XScale to the window width divided by one less than the
 * series count, skipping a single-point series. Example: 101 points on 500 px give 5.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartPriceAutoScaleRenderer : ChartBaseRenderer
{
    public ChartPriceAutoScaleRenderer()
    {
    }

    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        if (Series != null && Series.Count != 1)
        {
            window.XScale = window.Rectangle.Width / (double)(Series.Count - 1);
        }
    }
}
