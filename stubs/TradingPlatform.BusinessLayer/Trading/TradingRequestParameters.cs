// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A request to the trading server.</summary>
    public abstract class TradingRequestParameters
    {
        /// <summary>Who sends the request (a screen's name), for the log.</summary>
        public string SendingSource { get; set; }
    }
}
