
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for zooming out a chart.
    /// </summary>
    public class ZoomOutChartCommand : IChartCommand
    {
        /// <summary>
        /// May be a Chart or an ISeriesZoomableChart. Any other implementation is zoomed by neither
        /// branch.
        /// </summary>
        private IScrollableChart scrollableChart;

        private readonly bool isMainStep;
        private readonly bool stickToCursor;

        /// <summary>
        /// Initializes an instance of the <see cref="ZoomOutChartCommand"/> class.
        /// </summary>
        public ZoomOutChartCommand(IScrollableChart scrollableChart, bool isMainStep, bool sticktoCurstor = false)
        {
            this.scrollableChart = scrollableChart;
            this.isMainStep = isMainStep;
            this.stickToCursor = sticktoCurstor;
        }

        /// <summary>
        /// Gets whether zoom out chart command menu item is visible or not.
        /// </summary>
        public bool Visible => this.scrollableChart != null;

        /// <summary>
        /// Gets whether zoom out chart command menu item is enabled or not.
        /// </summary>
        public bool Enabled => this.scrollableChart.MainWindow.CanZoomOut;

        /// <summary>
        /// Gets the title of the zoom out chart command desired to be displayed.
        /// </summary>
        public string VisualName => j.ll.겛걉();

        /// <summary>
        /// Executes the chart zoom out command.
        /// </summary>
        public void Execute()
        {
            // Mirrors zoom in. A Chart repositions by bar index, and series charts go through
            // HandleFixedBarZooming.
            if (scrollableChart is Chart bChart)
            {
                bChart.MainWindow.ZoomOut(this.isMainStep);
                // Read after ZoomOut, so it reflects the new scale.
                var barIndex = bChart.MainWindow.i1;
                if (bChart.ZoomStickType == ChartZoomStickType.Cursor || this.stickToCursor)
                {
                    // A hover index of -1 means nothing is hovered. The code then falls back to
                    // the end or bar-index rule below.
                    if (bChart.lastMouseMoveArgs != null && bChart.HoverBarIndexValue != -1)
                    {
                        int movedBarIndex = (int)bChart.MainWindow.PointsConverter.GetBarIndexByScreenX(bChart.lastMouseMoveArgs.X);
                        // Keeps the hovered bar under the cursor. For example, i1 = 80, cursor
                        // over bar 60 and hovered bar 64 gives 80 - (60 - 64) = 84.
                        barIndex = barIndex - (movedBarIndex - (int)bChart.HoverBarIndexValue);
                        bChart.CheckAndSeti1(barIndex);
                        return;
                    }
                }
               
                // A window stuck to the end calls ToBegin rather than restoring i1.
                if (bChart.MainWindow.StickToEnd)
                    bChart.ToBegin();
                else
                    bChart.CheckAndSeti1(barIndex);
            }
            else if (scrollableChart is ISeriesZoomableChart zoomableChart)
            {              
                // Both values must be taken before ZoomOut changes them.
                var i1BeforeZoomOut = scrollableChart.MainWindow.i1;
                var imBeforeZoomOut = scrollableChart.MainWindow.im;
                // Default anchor is i1 minus half of im. For example, i1 = 120 and im = 40 give
                // 100.
                var hoverValue = scrollableChart.MainWindow.i1 - scrollableChart.MainWindow.im * 0.5;
                
                // The cursor anchor applies only to non-main steps in SaveHoveredBar mode, and
                // only with a known mouse position.
                if (!isMainStep && zoomableChart.ZoomingType == SeriesChartZoomingType.SaveHoveredBar && zoomableChart.LastMousePosition.HasValue)
                    hoverValue = scrollableChart.MainWindow.PointsConverter.GetBarIndex(scrollableChart.MainWindow.PointsConverter.GetDataX(zoomableChart.LastMousePosition.Value.X));
                scrollableChart.MainWindow.ZoomOut(this.isMainStep);
                switch (zoomableChart.ZoomingType)
                {
                    case SeriesChartZoomingType.SaveMiddle:
                    case SeriesChartZoomingType.SaveHoveredBar:
                        SeriesChart.HandleFixedBarZooming(scrollableChart, hoverValue, i1BeforeZoomOut, imBeforeZoomOut, scrollableChart.MainWindow.im);
                        break;
                }

                // Only ChartBase instances redraw here.
                if (scrollableChart is ChartBase chart)
                    chart.RedrawBuffer();
            }
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ZoomOutChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible reports false, but Enabled would throw.
            this.scrollableChart = null;
        }
    }
}
