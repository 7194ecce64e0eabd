/*
 * Lays out a container with the zoom control at the bottom left and the scroller to its right.
 * Both are positioned when either one is visible. The windows then get the container minus 10 px
 * through the base LayoutWindows(rect) overload. Example: for a container 800x400 with zoom width
 * 60, the scroller gets X 60, Y 380, width 738, the zoom control gets X 0, Y 382, and the windows
 * get a height of 390.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart;

using System.Drawing;

/// <summary>
/// A main serie chart container that contains scrollerRenderer and zoom renderrer.
/// </summary>

public class SeriesChartWindowContainer : ChartWindowDockableContainer
{
    public ChartScrollerRenderer scrollerRenderer;
    public ChartZoomRenderer zoomRenderer;

    public SeriesChartWindowContainer()
    {
    }

    public override void LayoutWindows()
    {
        // The zoom control's own Width sets both its slot and the scroller's left offset.
        var zoomButtonsWidth = zoomRenderer.Width;

        var rect = Rectangle;

        if (scrollerRenderer.Visible || zoomRenderer.Visible)
        {
            var bottomSpace = 10;

            scrollerRenderer.Rectangle.X = zoomButtonsWidth;
            scrollerRenderer.Rectangle.Y = rect.Height - 20;
            scrollerRenderer.Rectangle.Width = rect.Width - zoomButtonsWidth - 2;
            scrollerRenderer.Rectangle.Height = 20;

            zoomRenderer.Rectangle.X = 0;
            zoomRenderer.Rectangle.Y = rect.Height - 20 + 2;
            zoomRenderer.Rectangle.Width = zoomButtonsWidth;
            zoomRenderer.Rectangle.Height = 23;

            rect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height - bottomSpace);
        }

        base.LayoutWindows(rect);
    }
}
