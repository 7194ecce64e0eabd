// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class GetStrikesRequestParameters
    {
        public string ConnectionId { get; set; }

        public string UnderlierId { get; set; }

        public string SerieId { get; set; }

        public DateTime ExpirationDate { get; set; }
    }
}
