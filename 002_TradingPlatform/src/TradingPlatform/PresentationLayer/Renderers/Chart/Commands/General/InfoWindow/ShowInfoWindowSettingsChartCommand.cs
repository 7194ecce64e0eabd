/*
 * Opens the chart's settings at the info panel section by raising the chart's settings request
 * with that section's localized name.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General.InfoWindow
{
    public class ShowInfoWindowSettingsChartCommand : IChartCommand
    {
        private Chart chart;

        public ShowInfoWindowSettingsChartCommand(Chart chart)
        {
            this.chart = chart;
        }

        public bool Visible
        {
            get => chart != null;
        }
        public bool Enabled
        {
            get => chart != null;
        }
        public string VisualName
        {
            get => Localization.l_7312_InfoWindow;
        }

        public void Execute()
        {
            // Only the request is raised and no chart state changes, which is why this command has
            // no undo.
            this.chart.CallSettingsRequested(Localization.l_6473_InfoPanel);
        }

        public void Dispose()
        {
            this.chart = null;
        }
    }
}
