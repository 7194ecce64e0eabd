// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public class GetOptionSeriesRequestParameters
    {
        public string ConnectionId { get; set; }

        public string ExchangeId { get; set; }

        public string UnderlierId { get; set; }
    }
}
