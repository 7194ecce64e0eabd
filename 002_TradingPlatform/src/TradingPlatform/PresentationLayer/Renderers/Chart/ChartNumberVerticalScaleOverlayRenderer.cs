/*
 * A vertical scale for an overlay: it draws labels in the overlay format but no grid or tick
 * lines.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

public class ChartNumberVerticalScaleOverlayRenderer : ChartNumberVerticalScaleRenderer
{
    public ChartNumberVerticalScaleOverlayRenderer(ChartNumberScaleRendererSettings settings)
        : base(settings)
    {
    }

    public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
    {
        // Passes its own Window field instead of the window argument, so Window must be set before
        // drawing.
        base.Draw(gr, Window, windowsContainer, advParams);
    }

    protected override void DrawLines(Graphics gr, Rectangle scaleRect, Rectangle windowClientRect, float ty)
    {
    }

    protected override string FormatValue(double value, AxisTypes axis = AxisTypes.AxisY)
    {
        return base.FormatValue(value, AxisTypes.AxisOverlayY);
    }
}
