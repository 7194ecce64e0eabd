/*
 * Undoable command that shows, hides or toggles the left volume profile through
 * VolumeAnalysisRenderersSet.LeftProfileVisible, and is offered on every chart type. A forced
 * _visibility is applied by Execute and inverted by Undo. A null one makes every call flip the
 * current state.
 */
using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class SetLeftProfileVisibilityChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private Chart _chart;
        private readonly bool? _visibility;

        public SetLeftProfileVisibilityChartCommand(Chart chart, bool? visibility = null)
        {
            _chart = chart;
            _visibility = visibility;
        }
        public bool IsActive => _chart?.VolumeAnalysisRenderersSet?.LeftProfileVisible ?? false;
        public bool Visible => _chart != null;
        public bool Enabled => _chart != null;

        public string VisualName => ll.i12();

        public void Execute()
        {
            SetVisibility(_visibility ?? !_chart.VolumeAnalysisRenderersSet.LeftProfileVisible);
        }
        private void SetVisibility(bool visibility)
        {
            _chart.VolumeAnalysisRenderersSet.LeftProfileVisible = visibility;
        }
        /// <summary>
        /// Undo and redo are refused after Dispose or while the chart is going to dispose.
        /// </summary>
        public bool CanUndo()
        {
            return _chart is { GoingToDispose: false };
        }
        public void Undo()
        {
            // Example: a forced false becomes true here, so Undo shows the profile again. A null
            // value stays null, and the current state is flipped instead.
            var visibility = _visibility == null ? null : !_visibility;
            SetVisibility(visibility ?? !_chart.VolumeAnalysisRenderersSet.LeftProfileVisible);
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
