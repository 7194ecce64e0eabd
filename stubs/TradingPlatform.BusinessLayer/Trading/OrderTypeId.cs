// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The ids of the main order types.</summary>
    public static class OrderTypeId
    {
        public const string MARKET = OrderType.Market;
        public const string LIMIT = OrderType.Limit;
        public const string STOP = OrderType.Stop;
    }
}
