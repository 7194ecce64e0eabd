/*
 * Undoable command that flips the visibility of one volume analysis column in a bar statistics
 * renderer. Execute, Undo and Redo all perform the same toggle and read the column's current state
 * each time, so an undo restores the earlier state only if nothing else has changed that column in
 * between.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class SetBarStatisticsColumnVisibilityChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private ChartBarStatisticRenderer _renderer;
        private readonly VolumeAnalysisField _field;

        public SetBarStatisticsColumnVisibilityChartCommand(ChartBarStatisticRenderer renderer, VolumeAnalysisField field)
        {
            _renderer = renderer;
            _field = field;
        }
        
        /// <summary>
        /// Reports unchecked instead of throwing once Dispose has cleared the renderer.
        /// </summary>
        public bool IsActive => _renderer?.IsVisible(_field) ?? false;
        public bool Visible => _renderer != null;
        public bool Enabled => _renderer != null;
        public string VisualName => _renderer?.ColumnsSettings[_field].Text;

        public void Execute()
        {
            _renderer.SetVisibility(_field, !_renderer.IsVisible(_field));
        }
        
        /// <summary>
        /// Undo and redo are allowed only while the renderer is still held and reports IsAlive.
        /// </summary>
        public bool CanUndo()
        {
            return _renderer?.IsAlive ?? false;
        }
        public void Undo()
        {
            Execute();
        }
        
        public bool CanRedo()
        {
            return _renderer?.IsAlive ?? false;
        }
        
        public void Redo()
        {
            Execute();
        }

        public void Dispose()
        {
            _renderer = null;
        }
    }
}
