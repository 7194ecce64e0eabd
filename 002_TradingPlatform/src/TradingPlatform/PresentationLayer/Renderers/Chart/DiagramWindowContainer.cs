/*
 * Lays out a container whose bottom holds a scroller and a zoom control. When both are visible
 * they get fixed places along the bottom edge. The windows then get the rectangle above them
 * through the base LayoutWindows(rect) overload. Example: for a container 800x400, the scroller
 * gets X 0, Y 380, width 748, the zoom control gets X 761, Y 384, width 39, and the windows get a
 * height of 374.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System.Drawing;

/// <summary>
/// A main diagram container that contains scrollerRenderer and zoom renderrer.
/// </summary>
public class DiagramWindowContainer : ChartWindowDockableContainer
{
    public ChartScrollerRenderer scrollerRenderer;
    public ChartZoomRenderer zoomRenderer;

    public DiagramWindowContainer()
    {
    }

    /// <summary>
    /// Size and align all windows inside container rectangle.
    /// </summary>
    public override void LayoutWindows()
    {
        var w = 39;
        var rect = Rectangle;
        // When either renderer is hidden, neither is positioned and the windows get the full
        // container rectangle.
        if (scrollerRenderer.Visible && zoomRenderer.Visible)
        {
            scrollerRenderer.Rectangle.X = 0;
            scrollerRenderer.Rectangle.Y = rect.Height - 20;
            scrollerRenderer.Rectangle.Width = rect.Width - w - 13;
            scrollerRenderer.Rectangle.Height = 20;

            zoomRenderer.Rectangle.X = rect.Width - w;
            zoomRenderer.Rectangle.Y = rect.Height - 20 + 4;
            zoomRenderer.Rectangle.Width = w;
            zoomRenderer.Rectangle.Height = 20;

            rect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height - 20 - 6);
        }
        base.LayoutWindows(rect);
    }
}
