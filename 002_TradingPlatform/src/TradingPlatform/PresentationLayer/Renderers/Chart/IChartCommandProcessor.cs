/*
 * Runs chart commands, inherits undo and redo, and can cancel with a reason.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public interface IChartCommandProcessor : IUndoRedo
    {
        bool IsUndoRedoAllowed { get; set; }
        void ExecuteCommand(IChartCommand command);
        bool Cancel(CancelReason reason);
    }
}
