// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A screen that can move its work from a symbol to another contract of it.</summary>
    public interface IAbleToRollover
    {
    }
}
