using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class PasteSelectedDrawingsChartCommand : IChartCommand
    {
        private Chart chart;

        public PasteSelectedDrawingsChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        public bool Visible
        {
            get => chart != null;
        }
        public bool Enabled
        {
            get => chart != null && chart.ToolsRenderer.IsPasteToolsAllowed();
        }
        public string VisualName
        {
            get => Localization.l_7971_Paste;
        }

        public void Execute()
        {
            this.chart?.ToolsRenderer.PasteTools();
        }

        public void Dispose()
        {
            this.chart = null;
        }
    }
}
