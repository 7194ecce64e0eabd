// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    [System.Flags]
    public enum OrderTypeUsage
    {
        Order = 1,
        CloseOrder = 2,
        OrderEntry = 4,
        ORDER_DIALOG = 8,
        SLTP = 16
    }
}
