// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Names of rules on symbols.</summary>
    public static class InstrumentRule
    {
        public const string InstrumentTrade = "InstrumentTrade";
    }
}
