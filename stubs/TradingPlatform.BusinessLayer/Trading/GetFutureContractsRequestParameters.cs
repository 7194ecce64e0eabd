// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    public class GetFutureContractsRequestParameters
    {
        public string ConnectionId { get; set; }

        public string ExchangeId { get; set; }

        public string UnderlierId { get; set; }

        public string Root { get; set; }

        public CancellationToken CancellationToken { get; set; }
    }
}
