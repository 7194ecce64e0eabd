// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A symbol whose data come from a saved history only (no connection serves it live).</summary>
    public abstract class HistoricalSymbol : Symbol
    {
        private HistoricalSymbol()
            : base(null, null)
        {
        }
    }
}
