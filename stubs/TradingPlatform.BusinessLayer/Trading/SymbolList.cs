// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A named list of symbols that a screen can be filled with.</summary>
    public class SymbolList
    {
        public string Name { get; set; }
    }
}
