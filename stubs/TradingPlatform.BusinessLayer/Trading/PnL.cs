// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A profit and loss that Core.CalculatePnL works out.</summary>
    public class PnL
    {
        internal PnL(PnLItem netPnL)
        {
            this.NetPnL = netPnL;
        }

        /// <summary>The profit after fees; the feed gives no fees, so it equals the gross profit.</summary>
        public PnLItem NetPnL { get; }
    }
}
