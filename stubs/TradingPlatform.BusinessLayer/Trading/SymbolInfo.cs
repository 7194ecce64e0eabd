// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>What finds a symbol again (its connection and id).</summary>
    public class SymbolInfo
    {
        internal SymbolInfo(string connectionId, string symbolId)
        {
            this.ConnectionId = connectionId;
            this.SymbolId = symbolId;
        }

        internal string ConnectionId { get; }

        internal string SymbolId { get; }
    }
}
