/*
 * Undoable command that shows, hides or toggles the right volume profile through
 * VolumeAnalysisRenderersSet.RightProfileVisible. A forced _visibility is set by Execute and
 * inverted by Undo. A null one toggles the current state on every call.
 */
using TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow;
using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class SetRightProfileVisibilityChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private Chart _chart;
        private readonly bool? _visibility;

        public SetRightProfileVisibilityChartCommand(Chart chart, bool? visibility = null)
        {
            _chart = chart;
            _visibility = visibility;
        }
        public bool IsActive => _chart?.VolumeAnalysisRenderersSet?.RightProfileVisible ?? false;
        /// <summary>
        /// Unlike the cluster and power trades commands, this one stays visible on TPOChart and is
        /// hidden only on DomSurfaceChart.
        /// </summary>
        public bool Visible => _chart != null && !(_chart is DomSurfaceChart);
        public bool Enabled => _chart != null;

        public string VisualName => ll.i14();

        public void Execute()
        {
            SetVisibility(_visibility ?? !_chart.VolumeAnalysisRenderersSet.RightProfileVisible);
        }
        private void SetVisibility(bool visibility)
        {
            _chart.VolumeAnalysisRenderersSet.RightProfileVisible = visibility;
        }
        /// <summary>
        /// Refused after Dispose or while the chart is going to dispose.
        /// </summary>
        public bool CanUndo()
        {
            return _chart is { GoingToDispose: false };
        }
        public void Undo()
        {
            // Example: a forced true becomes false, so Undo hides the profile. With null the
            // current state is flipped.
            var visibility = _visibility == null ? null : !_visibility;
            SetVisibility(visibility ?? !_chart.VolumeAnalysisRenderersSet.RightProfileVisible);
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
