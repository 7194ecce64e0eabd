/*
 * Menu command that toggles a chart's cluster max view through Chart.ClusterMaxViewSwitch; it
 * keeps the chart only until Dispose clears it, after which Visible reports false.
 */
using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class ClusterMaxViewChartCommand : IChartCommand, ICheckable
    {
        private Chart _chart;
        /// <summary>
        /// Checked exactly when _chart.IsClusterMaxView() returns false.
        /// </summary>
        public bool IsActive => !_chart.IsClusterMaxView();
        
        public ClusterMaxViewChartCommand(Chart chart)
        {
            _chart = chart;
        }

        public bool Visible => _chart != null;
        public bool Enabled => true;

        public string VisualName => ll.i17();

        public void Execute()
        {
            _chart.ClusterMaxViewSwitch();
        }

        public void Dispose()
        {
            _chart = null;
        }
    }
}
