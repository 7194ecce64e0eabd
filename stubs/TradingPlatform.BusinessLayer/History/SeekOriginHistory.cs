// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Which end of a history an offset counts from.</summary>
    public enum SeekOriginHistory
    {
        Begin,
        End
    }
}
