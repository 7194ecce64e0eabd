using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keeps the selected drawing on this chart only (local), or shows it on every chart of the
    /// symbol again (global), where the drawing allows that.
    /// </summary>
    internal class ToolButtonFreeze : ToolButtonWithCommand, IToggleButton
    {
        protected override string DefaultImage => "\u2744";

        protected override string TooltipKey => "ToolButtonFreeze";

        public override bool IsVisible => this.ToolView?.dataCacheTool?.SupportGlobalAvailability ?? false;

        public bool State => this.ToolView?.dataCacheTool?.Availability == DrawingAvailability.Local;

        public override void ProcessAction()
        {
            var tool = this.ToolView?.dataCacheTool;
            if (tool == null)
                return;
            // As the menu's Availability entries do: the drawing moves between the chart's own drawings and those of
            // all its symbol's charts, undone by Ctrl+Z.
            this.Renderer.Chart.CommandProcessor.ExecuteCommand(new SetDrawingsAvailabilityChartCommand(this.Renderer.Chart, this.State ? DrawingAvailability.Global : DrawingAvailability.Local));
        }
    }
}
