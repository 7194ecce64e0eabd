// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Groups (sources) of localized texts, passed to loc._ beside the key; each value is its own name.
    /// </summary>
    public static class locSource
    {
        public const string BottomToolbar = "BottomToolbar";
    }
}
