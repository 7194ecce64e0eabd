// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    public class GetSymbolRequestParameters
    {
        public string SymbolId { get; set; }

        public CancellationToken CancellationToken { get; set; }
    }
}
