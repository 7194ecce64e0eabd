// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Something that shows whether trading is allowed.</summary>
    public interface ITradingStatusListener
    {
        void UpdateTradingStatus();
    }
}
