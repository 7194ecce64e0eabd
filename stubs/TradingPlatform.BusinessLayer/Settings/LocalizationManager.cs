// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    public static class LocalizationManager
    {
        /// <summary>
        /// The text for key in the current language (see loc).
        /// </summary>
        public static string GetString(string key) => loc._(key);
    }
}
