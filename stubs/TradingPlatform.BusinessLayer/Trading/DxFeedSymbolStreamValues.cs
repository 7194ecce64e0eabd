// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Names of one data vendor.</summary>
    public static class DxFeedSymbolStreamValues
    {
        public const string VendorName = "VendorName";
    }
}
