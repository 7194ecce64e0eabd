// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>A symbol of an arbitrage template with the account that trades it and its commission.</summary>
    public class ArbitrageSymbol
    {
        public Symbol Symbol { get; set; }

        public Account Account { get; set; }

        public double Commission { get; set; }

        public bool IsSelected { get; set; }
    }
}
