// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Drop effects, numbered as System.Windows.Forms.DragDropEffects.</summary>
    [System.Flags]
    public enum NativeDragDropEffects
    {
        None = 0,
        Copy = 1,
    }
}
