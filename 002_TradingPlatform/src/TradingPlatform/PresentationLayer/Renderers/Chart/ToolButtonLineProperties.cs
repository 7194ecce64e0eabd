/*
 * A toolbar button that opens the selected drawing's settings. It executes a
 * ShowSelectedDrawingSettingsChartCommand, built from the chart and the current ToolView, through
 * the chart's CommandProcessor. It keeps the base IsVisible, and a click with no ToolView does
 * nothing.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
using TradingPlatform.PresentationLayer.Renderers.Chart.DrawingToolbarHelper;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Opens the settings of the selected drawing.
    /// </summary>
    internal class ToolButtonLineProperties : ToolButton
    {
        protected override string DefaultImage => "\u2699";

        protected override string TooltipKey => "ToolButtonLineProperties";

        public override void ProcessAction()
        {
            if (this.ToolView == null)
                return;
            this.Renderer.Chart.CommandProcessor.ExecuteCommand(new ShowSelectedDrawingSettingsChartCommand(this.Renderer.Chart, this.ToolView));
        }
    }
}
