/*
 * Holds a chart's main window together with a scroller, a time scale and a zoom renderer. The
 * scroller and time scale live in the container's Renderers, while the zoom renderer is added to
 * the main window's MainThreadRenderers. LayoutWindows positions all three from the bottom of the
 * container and then passes the remaining height to ResizeWindows. The zoom height reads the time
 * scale's height before that height is updated in the same call, so it uses the value from the
 * previous layout.
 */
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart;

/// <summary>
/// This class describes the chart windows container with scroller, time scale and zoom renderers
/// </summary>
public class ChartWindowsContainer : ChartWindowsContainerBase
{
    private const int TIMESCALE_TEXT_MOVE = 10;

    #region Variables
    public ChartScrollerRenderer scrollerRenderer;
    public ChartTimeScaleRenderer timeScaleRenderer;
    public ChartZoomRenderer zoomRenderer;
    #endregion

    #region Constructors and destructors
    /// <summary>
    /// Initializes a new instance of the <see cref="ChartWindowsContainer"/> class using the specified chart
    /// </summary>
    /// <param name="Chart">The chart.</param>
    public ChartWindowsContainer(Chart Chart):base()
    {
        mainWindow = Chart.MainWindow;

        scrollerRenderer = new ChartScrollerRenderer(Chart, Chart.ModifierKeys);
        Renderers.Add(scrollerRenderer);

        timeScaleRenderer = new ChartTimeScaleRenderer(Chart, Chart.timeScaleRendererSettings);
        Renderers.Add(timeScaleRenderer);

        zoomRenderer = new ChartZoomRenderer(Chart, Chart.CommandProcessor, Chart.ModifierKeys);
        // Because it sits in the main window's list rather than Renderers, Dispose releases it
        // explicitly.
        mainWindow.MainThreadRenderers.Add(zoomRenderer);
    }
    #endregion

    #region Implementation of inherited abstract methods
    /// <summary>
    /// Recalculate sizes for child windows
    /// </summary>
    public override void LayoutWindows()
    {
        const int TimeScaleRendererRightPadding = 39;
        scrollerRenderer.Rectangle.X = 0;
        // With a container width of 800, the scroller is 800 - 39 + 1 = 762 wide.
        scrollerRenderer.Rectangle.Width = Rectangle.Width - TimeScaleRendererRightPadding + 1;
        scrollerRenderer.Rectangle.Y = Rectangle.Height - 20;
        scrollerRenderer.Rectangle.Height = 20;

        zoomRenderer.Rectangle.X = Rectangle.Width - mainWindow.PaddingRight;
        // Reads the time scale height left by the previous layout, since that height is only set
        // further down.
        zoomRenderer.Rectangle.Y = Rectangle.Height - (4 + timeScaleRenderer.Rectangle.Height + 5);
        zoomRenderer.Rectangle.Width = mainWindow.PaddingRight;
        zoomRenderer.Rectangle.Height = 4 + timeScaleRenderer.Rectangle.Height + 5;
        // Zoom is shown only while the scroller is both Visible and AdditionalVisability.
        zoomRenderer.Visible = scrollerRenderer.Visible && scrollerRenderer.AdditionalVisability;

        timeScaleRenderer.Rectangle.X = 0;
        if (scrollerRenderer.Visible && scrollerRenderer.AdditionalVisability)
        {
            // The time scale overlaps the upper half of the scroller. With height 600, scroller
            // height 20 and preferred height 18: Y = 600 - 10 - 18 - 2 = 570.
            timeScaleRenderer.Rectangle.Y = Rectangle.Height - (scrollerRenderer.Rectangle.Height / 2) - timeScaleRenderer.GetPreferredHeight() - 2;
        }
        else
        {
            timeScaleRenderer.Rectangle.Y = Rectangle.Height - timeScaleRenderer.GetPreferredHeight();
        }
        timeScaleRenderer.Rectangle.Height = timeScaleRenderer.GetPreferredHeight() + 2;

        // A visible scroller removes only 12 pixels, not its full 20. With height 600 and a time
        // scale height of 20, the windows get 600 - 12 - 20 = 568.
        var subwindowsSize1 = scrollerRenderer.Visible && scrollerRenderer.AdditionalVisability ?
            Rectangle.Height - 12 : Rectangle.Height;
        var subwindowsSize = subwindowsSize1 - timeScaleRenderer.Rectangle.Height;
        ResizeWindows(subwindowsSize);
    }
    #endregion

    public override void Dispose()
    {
        scrollerRenderer = null;
        // The zoom renderer is disposed here because the base container does not hold it in
        // Renderers.
        if (zoomRenderer != null)
        {
            zoomRenderer.Dispose();
            zoomRenderer = null;
        }
        base.Dispose();
    }
}
