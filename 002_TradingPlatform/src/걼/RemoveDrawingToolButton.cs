/*
 * A button that deletes the selected drawing by running RemoveDrawingChartCommand on the chart's
 * CommandProcessor. It passes the drawing's related collection on the chart along with the drawing
 * itself.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
namespace 걼 {
    internal class RemoveDrawingToolButton: ToolButton {
        private const string RemoveIcon = "\uE907";

        protected override string TooltipKey => _thisTooltip;
        protected override string DefaultImage => j.ll.겹겂();

        public override void ProcessAction() {
            Renderer.Chart.CommandProcessor.ExecuteCommand(
                            new RemoveDrawingChartCommand(ToolView?.dataCacheTool.GetRelatedCollection(Renderer.Chart), ToolView?.dataCacheTool));
        }

        private readonly string _thisTooltip = loc.key(j.ll.걼겑());
    }
}
