// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>Whether the drawing tool stays active after one drawing is made.</summary>
    public enum DrawingCreationType
    {
        Multiple,
        One,
    }
}
