/*
 * Undoable command that shows, hides or toggles volume analysis clusters on a chart through
 * VolumeAnalysisRenderersSet.ClusterVisible. A fixed _visibility makes Execute apply that value
 * and Undo apply its opposite. A null _visibility makes both of them flip the current state. The
 * command is hidden on DomSurfaceChart and TPOChart.
 */
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;
using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class SetClusterVisibilityChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private Chart _chart;
        /// <summary>
        /// Null means toggle; true or false forces that value on every Execute.
        /// </summary>
        private readonly bool? _visibility;

        public SetClusterVisibilityChartCommand(Chart chart, bool? visibility = null)
        {
            _chart = chart;
            _visibility = visibility;
        }
        public bool IsActive => _chart?.VolumeAnalysisRenderersSet?.ClusterVisible ?? false;
        public bool Visible => _chart != null && !(_chart is DomSurfaceChart) && !(_chart is TPOChart);
        public bool Enabled => _chart != null;

        public string VisualName => ll.i15();

        public void Execute()
        {
            SetVisibility(_visibility ?? !_chart.VolumeAnalysisRenderersSet.ClusterVisible);
        }
        private void SetVisibility(bool visibility)
        {
            _chart.VolumeAnalysisRenderersSet.ClusterVisible = visibility;
        }
        public bool CanUndo()
        {
            // Blocked after Dispose, and also once the chart is flagged as going to dispose.
            return _chart is { GoingToDispose: false };
        }
        public void Undo()
        {
            // Example: with _visibility true this gives false, so Undo hides the clusters. With
            // null it stays null, and the next line flips whatever is current.
            var visibility = _visibility == null ? null : !_visibility;
            SetVisibility(visibility ?? !_chart.VolumeAnalysisRenderersSet.ClusterVisible);
        }
        public bool CanRedo()
        {
            return _chart is { GoingToDispose: false };
        }
        public void Redo()
        {
            Execute();
        }
        public void Dispose()
        {
            _chart = null;
        }
    }
}
