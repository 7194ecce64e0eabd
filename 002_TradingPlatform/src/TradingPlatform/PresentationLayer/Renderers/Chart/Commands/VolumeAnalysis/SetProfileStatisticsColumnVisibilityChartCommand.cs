/*
 * Undoable command that flips the visibility of one column in a TPO statistics renderer. Execute,
 * Undo and Redo all toggle from the column's current state, so repeated calls alternate. A pending
 * undo assumes that nothing else has flipped the column in the meantime.
 */
using TradingPlatform.PresentationLayer.Renderers.Chart.TPO;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.VolumeAnalysis
{
    public class SetProfileStatisticsColumnVisibilityChartCommand : IChartCommand, ICheckable, IUndoRedo
    {
        private TPOChartStatisticRenderer _renderer;
        private readonly TPOChartStatisticRendererItemType _field;

        public SetProfileStatisticsColumnVisibilityChartCommand(TPOChartStatisticRenderer renderer, TPOChartStatisticRendererItemType field)
        {
            _renderer = renderer;
            _field = field;
        }
        
        /// <summary>
        /// Reports unchecked once Dispose has cleared the renderer.
        /// </summary>
        public bool IsActive => _renderer?.IsColumnVisible(_field) ?? false;
        public bool Visible => _renderer != null;
        public bool Enabled => _renderer != null;
        public string VisualName => _renderer?.ColumnsSettings[_field].Text;

        public void Execute()
        {
            _renderer.SetColumnVisibility(_field, !_renderer.IsColumnVisible(_field));
        }
        
        /// <summary>
        /// Undo and redo stay available only while the renderer is held and reports IsAlive.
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
