using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Native;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Draws the drawing being created and feeds it the mouse: a left click places the next
    /// anchor, a move drags the anchor not yet placed, a double click ends a tool with a free
    /// number of anchors, Escape (or a right click) cancels.
    /// </summary>
    public class ChartNewToolRenderer : ChartBaseRenderer
    {
        private readonly INewToolStrategy strategy;
        private ToolView toolView;

        public ChartNewToolRenderer(INewToolStrategy strategy)
        {
            this.strategy = strategy;
        }

        /// <summary>
        /// Whether a finished tool starts the next one of the same kind.
        /// </summary>
        public bool StayInDrawingMode { get; set; }

        public DataCacheTool NewToolStrategy_CurrentTool => this.strategy?.CurrentTool;

        /// <summary>
        /// The view of the tool being created; null when none is.
        /// </summary>
        public ToolView ToolView
        {
            get
            {
                var tool = this.strategy?.CurrentTool;
                if (tool == null)
                {
                    this.toolView = null;
                    return null;
                }
                if (this.toolView == null || this.toolView.dataCacheTool != tool)
                {
                    var chart = (this.strategy as NewToolStrategy)?.Chart;
                    this.toolView = ToolView.CreateToolView(tool, chart?.ChartID ?? 0, chart);
                }
                return this.toolView;
            }
        }

        /// <summary>
        /// Whether a tool is being created in this chart and the point is in the window it is
        /// drawn in (any window before its first anchor).
        /// </summary>
        public bool IsSelfChartActive(ChartWindow window, Point point)
        {
            if (this.strategy?.CurrentTool == null || window == null)
                return false;
            var toolWindow = this.strategy.ToolWindow;
            return (toolWindow == null || toolWindow == window) && window.ClientRectangle.Contains(point);
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            var view = this.ToolView;
            if (view == null || view.dataCacheTool.PointsInitialized == 0)
                return;
            if (this.strategy.ToolWindow != null && this.strategy.ToolWindow != window)
                return;
            var param = advParams as ChartRendererDrawingAdvancedParams;
            var state = gr.Save();
            try
            {
                gr.SetClip(window.ClientRectangle);
                view.UpdateScreenPoints(window, param?.MainPriceRenderer?.Series as ChartCashItemSeries);
                view.Draw(gr, window, param);
            }
            finally
            {
                gr.Restore(state);
            }
        }

        public override bool ProcessMouseMove(ChartMouseNativeEventArgs e)
        {
            if (this.strategy?.CurrentTool == null)
                return base.ProcessMouseMove(e);
            this.strategy.ProcessPosition(e);
            return false;
        }

        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (this.strategy?.CurrentTool == null)
                return base.ProcessMouseDown(e);
            if (e.Button == NativeMouseButtons.Right)
            {
                this.strategy.Cancel();
                e.NeedRedraw = true;
                return true;
            }
            if (e.Button != NativeMouseButtons.Left)
                return base.ProcessMouseDown(e);
            return this.strategy.AddPoint(e, this.StayInDrawingMode);
        }

        public override bool ProcessMouseDoubleClick(ChartMouseNativeEventArgs e)
        {
            if (this.strategy?.CurrentTool == null)
                return base.ProcessMouseDoubleClick(e);
            return this.strategy.AddPoint(e, this.StayInDrawingMode, true);
        }

        public override void OnKeyDown(NativeKeyEventArgs e)
        {
            if (this.strategy?.CurrentTool != null && e != null && e.Key == NativeKey.Escape)
                this.strategy.Cancel();
            base.OnKeyDown(e);
        }
    }
}
