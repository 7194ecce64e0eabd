// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Names of the settings of a table action; each name is its own key.
    /// </summary>
    public static class SettingItemActionStatus
    {
        /// <summary>The setting that switches the action on and off.</summary>
        public const string SettingIdentifier = nameof(SettingIdentifier);
    }
}
