// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public enum OrderStatus
    {
        Filled,
        Cancelled,
        Rejected,
        Opened
    }
}
