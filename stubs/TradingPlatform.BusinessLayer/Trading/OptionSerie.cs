// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A series of options on an underlier with one expiration.</summary>
    public class OptionSerie
    {
        private OptionSerie()
        {
        }

        public string Id { get; private set; }

        public string ConnectionId { get; private set; }

        public string UnderlierId { get; private set; }

        public DateTime ExpirationDate { get; private set; }

        public OptionSerieType SerieType { get; private set; }
    }
}
