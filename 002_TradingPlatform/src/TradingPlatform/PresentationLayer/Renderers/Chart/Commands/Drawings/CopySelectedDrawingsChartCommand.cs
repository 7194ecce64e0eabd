/*
 * Copies the drawings selected in any chart window through the chart's tools renderer; the command
 * is shown only while at least one drawing is selected.
 */
using System.Linq;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class CopySelectedDrawingsChartCommand : IChartCommand
    {
        private Chart chart;

        public CopySelectedDrawingsChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        public bool Visible => this.chart?.AllWindowsSelectedTools?.Any() == true;
        public bool Enabled => this.chart != null;
        public string VisualName => Localization.l_7970_Copy;

        public void Execute()
        {
            this.chart?.ToolsRenderer.CopySelectedTools();
        }

        public void Dispose()
        {
            // Dropping the chart makes Enabled false, and the null check in Execute then turns it
            // into a no-op.
            this.chart = null;
        }
    }
}
