/*
 * Command that asks a chart to open its volume analysis settings, passing the optional group
 * through unchanged.
 */
using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class OpenVolumeAnalysisSettingsChartCommand : IChartCommand
    {
        private Chart _chart;
        private readonly string _group;

        public OpenVolumeAnalysisSettingsChartCommand(Chart chart, string group = null)
        {
            _chart = chart;
            _group = group;
        }
        public bool Visible => true;
        /// <summary>
        /// Stays visible after Dispose but becomes disabled once the chart reference is cleared.
        /// </summary>
        public bool Enabled => _chart != null;

        public string VisualName => ll.i18();

        public void Execute()
        {
            // The chart's symbol is copied into the general settings before the request is raised,
            // so the request is made with this chart's symbol already in place.
            _chart.VolumeAnalysisRenderersSet.GeneralSettings.CurrentSymbol = _chart.Model.Symbol;
            _chart.CallVASettingsRequested(_group);
        }
        
        public void Dispose()
        {
            _chart = null;
        }
    }
}
