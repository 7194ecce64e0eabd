/*
 * Like its base, but divides the window width by the full series count, and only when
 * UseInAutoScale is set and the series is not empty. Example: 100 points on 500 px give 5.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartPriceAutoScaleShiftedRenderer : ChartPriceAutoScaleRenderer
{
    public ChartPriceAutoScaleShiftedRenderer()
    {
    }

    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        if (UseInAutoScale && Series != null && Series.Count != 0)
        {
            window.XScale = window.Rectangle.Width / (double)Series.Count;
        }
    }
}
