// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What a trading operation is asked about: an order, a position, or an account and symbol.</summary>
    public class TradingOperationParameters
    {
        public Account Account { get; set; }

        public Symbol Symbol { get; set; }

        public IOrder Order { get; set; }

        public Position Position { get; set; }
    }
}
