// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>Names of one data vendor.</summary>
    public static class RithmicConstants
    {
        public const string VENDORNAME = "VENDORNAME";
    }
}
