/*
 * Routes every call to one command processor that is created once in the static constructor and
 * shared by all instances. As a result, every UndoRedoServiceProvider sees the same journal, the
 * same current long-running command and the same IsUndoRedoAllowed flag.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    internal class UndoRedoServiceProvider : IChartCommandProcessor, IUndoRedo
    {
        private static readonly UndoRedoChartCommandProcessor commandProcessor;

        static UndoRedoServiceProvider()
        {
            commandProcessor = new UndoRedoChartCommandProcessor();
        }

        /// <summary>
        /// Setting this flag through any instance changes it for all instances, because they share
        /// one processor.
        /// </summary>
        public bool IsUndoRedoAllowed { get => commandProcessor.IsUndoRedoAllowed; set => commandProcessor.IsUndoRedoAllowed = value; }

        public void ExecuteCommand(IChartCommand command)
        {
            commandProcessor.ExecuteCommand(command);
        }

        public bool Cancel(CancelReason reason)
        {
            return commandProcessor.Cancel(reason);
        }
        public bool CanUndo()
        {
            return commandProcessor.CanUndo();
        }

        public void Undo()
        {
            commandProcessor.Undo();
        }

        public bool CanRedo()
        {
            return commandProcessor.CanRedo();
        }

        public void Redo()
        {
            commandProcessor.Redo();
        }
    }
}
