// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// How quantities are written in messages: in lots, or as the notional amount.
    /// </summary>
    public class FormatSettings
    {
        public bool DisplayQuantityInLots { get; set; }
    }
}
