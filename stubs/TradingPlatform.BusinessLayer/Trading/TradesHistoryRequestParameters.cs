// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    public class TradesHistoryRequestParameters
    {
        public string SymbolId { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public IProgress<float> Progress { get; set; }

        public CancellationToken CancellationToken { get; set; }
    }
}
