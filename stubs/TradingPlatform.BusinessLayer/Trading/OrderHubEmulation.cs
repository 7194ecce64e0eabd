// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Names of the emulated order parameters.</summary>
    public static class OrderHubEmulation
    {
        public const string ReduceOnlyAlias = "ReduceOnlyAlias";
    }
}
