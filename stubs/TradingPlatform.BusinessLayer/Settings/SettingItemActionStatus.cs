// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>
    /// Names of the settings of a table action.
    /// </summary>
    public static class SettingItemActionStatus
    {
        /// <summary>The setting that switches the action on and off: the key ActionBase writes it under.</summary>
        public const string SettingIdentifier = "Enabled";
    }
}
