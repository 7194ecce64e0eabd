// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A profit to work out: Quantity bought or sold (Side) at OpenPrice and closed at ClosePrice.</summary>
    public class PnLRequestParameters
    {
        public Symbol Symbol { get; set; }

        public Account Account { get; set; }

        public Side Side { get; set; }

        public double Quantity { get; set; }

        public double OpenPrice { get; set; }

        /// <summary>NaN closes at the price the position would close at now.</summary>
        public double ClosePrice { get; set; } = double.NaN;
    }
}
