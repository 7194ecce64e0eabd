/*
 * A toggle for clone mode on the chart's drawing tools, hidden for InteractiveBroker and TotalView
 * drawings. It stores no state of its own: State reads CloneMode from the chart's ToolsRenderer,
 * and a click runs ToggleCloneDrawingChartCommand through the chart's CommandProcessor, so the
 * shown state follows the renderer.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings;
namespace 걼 {
    internal class CloneDrawingToolButton: ToolButton, IToggleButton {
        protected override string TooltipKey => _thisTooltip;
        protected override string DefaultImage => j.ll.겹걭();

        public override bool IsVisible =>
                        ToolView.dataCacheTool.Type != DrawingType.InteractiveBroker &&
                        ToolView.dataCacheTool.Type != DrawingType.TotalView;

        public bool State {
            get {
                var toolsRenderer = Renderer.Chart.ToolsRenderer;
                // A missing ToolsRenderer counts as off.
                return toolsRenderer != null && toolsRenderer.CloneMode;
            }
        }

        public override void ProcessAction() {
            Renderer.Chart.CommandProcessor.ExecuteCommand(new ToggleCloneDrawingChartCommand(Renderer.Chart));
        }

        private readonly string _thisTooltip = loc.key(j.ll.겹걹());
    }
}
