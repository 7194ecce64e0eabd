// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Keys of a symbol's additional info.</summary>
    public static class AdditionalInfoKeys
    {
        public static string GetTradingSymbolIdKey() => nameof(GetTradingSymbolIdKey);
    }
}
