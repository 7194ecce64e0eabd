
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    /// <summary>
    /// Represents a command for zooming in a chart.
    /// </summary>
    public class ZoomInChartCommand : IChartCommand
    {
        /// <summary>
        /// May be a Chart or an ISeriesZoomableChart. Any other implementation is zoomed by neither
        /// branch.
        /// </summary>
        private IScrollableChart scrollableChart;       

        private readonly bool isMainStep;
        private readonly bool stickToCursor;

        /// <summary>
        /// Initializes an instance of the <see cref="ZoomInChartCommand"/> class.
        /// </summary>
        public ZoomInChartCommand(IScrollableChart scrollableChart, bool isMainStep, bool stickToCursor = false)
        {
            this.scrollableChart = scrollableChart;
            this.isMainStep = isMainStep;
            this.stickToCursor = stickToCursor;
        }

        /// <summary>
        /// Gets whether zoom in chart command menu item is visible or not.
        /// </summary>
        public bool Visible => this.scrollableChart != null;

        /// <summary>
        /// Gets whether zoom in chart command menu item is enabled or not.
        /// </summary>
        public bool Enabled => scrollableChart.MainWindow.CanZoomIn;

        /// <summary>
        /// Gets the title of the zoom in chart command desired to be displayed.
        /// </summary>
        public string VisualName => j.ll.겛겹();

        /// <summary>
        /// Executes the chart zoom in command.
        /// </summary>
        public void Execute()
        {
            // A Chart repositions through CheckAndSeti1 or ToBegin. Series charts repositions
            // through HandleFixedBarZooming instead.
            if (scrollableChart is Chart bChart)
            {
                bChart.MainWindow.ZoomIn(this.isMainStep);
                // Read after the zoom, so it reflects the new scale.
                var barIndex = bChart.MainWindow.i1;
                if (bChart.ZoomStickType == ChartZoomStickType.Cursor || this.stickToCursor)
                {
                    // A hover index of -1 means no bar is hovered. In that case this falls through
                    // to the normal repositioning.
                    if (bChart.lastMouseMoveArgs != null && bChart.HoverBarIndexValue != -1)
                    {
                        int movedBarIndex = (int)bChart.MainWindow.PointsConverter.GetBarIndexByScreenX(bChart.lastMouseMoveArgs.X);
                        // Shifts so the hovered bar returns under the cursor. For example, i1 =
                        // 100, cursor now over bar 40 and hovered bar 35 gives 100 - (40 - 35) =
                        // 95.
                        barIndex = barIndex - (movedBarIndex - (int)bChart.HoverBarIndexValue);
                        bChart.CheckAndSeti1(barIndex);
                        return;
                    }
                }
                
                // When the window sticks to the end, ToBegin is called instead of keeping i1.
                if (bChart.MainWindow.StickToEnd)
                    bChart.ToBegin();
                else
                    bChart.CheckAndSeti1(barIndex);
            }
            else if (scrollableChart is ISeriesZoomableChart zoomableChart)
            {
                // Captured before the zoom. HandleFixedBarZooming needs both the old values and
                // the new im.
                var i1BeforeZoomIn = scrollableChart.MainWindow.i1;
                var imBeforeZoomIn = scrollableChart.MainWindow.im;
                // Default anchor is i1 minus half of im. For example, i1 = 200 and im = 50 give
                // 175.
                var hoverValue = scrollableChart.MainWindow.i1 - scrollableChart.MainWindow.im * 0.5;

                // The mouse position is used only for non-main steps in SaveHoveredBar mode, and
                // only when a position is known.
                if (!isMainStep && zoomableChart.ZoomingType == SeriesChartZoomingType.SaveHoveredBar && zoomableChart.LastMousePosition.HasValue)
                    hoverValue = scrollableChart.MainWindow.PointsConverter.GetBarIndex(scrollableChart.MainWindow.PointsConverter.GetDataX(zoomableChart.LastMousePosition.Value.X));
                scrollableChart.MainWindow.ZoomIn(this.isMainStep);
                switch (zoomableChart.ZoomingType)
                {
                    case SeriesChartZoomingType.SaveMiddle:
                    case SeriesChartZoomingType.SaveHoveredBar:
                        SeriesChart.HandleFixedBarZooming(scrollableChart, hoverValue, i1BeforeZoomIn, imBeforeZoomIn, scrollableChart.MainWindow.im);
                        break;
                }

                // Only ChartBase instances redraw here.
                if (scrollableChart is ChartBase chart)
                    chart.RedrawBuffer();
            }
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="ZoomInChartCommand"/> class.
        /// </summary>
        public void Dispose()
        {
            // After this, Visible reports false, but Enabled would throw.
            this.scrollableChart = null;
        }
    }
}
