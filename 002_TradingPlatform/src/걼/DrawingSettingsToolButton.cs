/*
 * A button that opens the settings for the selected drawing by running
 * ShowSelectedDrawingSettingsChartCommand on the chart's CommandProcessor with this button's
 * ToolView. It adds no IsVisible rule of its own.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
namespace 걼 {
    internal class DrawingSettingsToolButton: ToolButton {
        protected override string TooltipKey => _thisTooltip;
        protected override string DefaultImage => j.ll.걺겙();

        public override void ProcessAction() {
            Renderer.Chart.CommandProcessor.ExecuteCommand(
                            new ShowSelectedDrawingSettingsChartCommand(Renderer.Chart, ToolView));
        }

        private readonly string _thisTooltip = loc.key(j.ll.겱걘());
    }
}
