// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// A drawing whose selection changed, and how it is selected now.
    /// </summary>
    public class DrawingSelectionEventArgs : DrawingEventArgs
    {
        public DrawingSelectionEventArgs(IDrawing drawing, DrawingSelectionState state)
            : base(drawing) => this.State = state;

        public DrawingSelectionState State { get; }
    }
}
