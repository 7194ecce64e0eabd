/*
 * A toggle button for horizontal-line drawings. It is visible only when the selected drawing is a
 * HorizontalLineDataCacheTool, and it is on while that line's dataFormat is None. Each click
 * switches dataFormat between None and Price, then redraws the chart buffer so the label changes
 * at once.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Shows the selected horizontal line's label as a percentage or as the price.
    /// </summary>
    internal class ToolButtonPercentageView : ToolButton, IToggleButton
    {
        protected override string DefaultImage => "%";

        protected override string TooltipKey => "ToolButtonPercentageView";

        private HorizontalLineDataCacheTool Line => this.ToolView?.dataCacheTool as HorizontalLineDataCacheTool;

        public override bool IsVisible => this.Line != null;

        public bool State => this.Line?.dataFormat == HorizontalLineDataCacheTool.DataFormat.None;

        public override void ProcessAction()
        {
            var line = this.Line;
            if (line == null)
                return;
            // State is read before the write: None becomes Price, while Price or any other format
            // becomes None. A line in some third format therefore goes to None on its first click.
            line.dataFormat = this.State ? HorizontalLineDataCacheTool.DataFormat.Price : HorizontalLineDataCacheTool.DataFormat.None;
            this.Renderer.Chart.RedrawBuffer();
        }
    }
}
