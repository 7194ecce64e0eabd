/*
 * Holds one setting name as a constant whose value is its own name.
 */
namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public static class SettingKeys
    {
        public const string OnlyDisplayNetworkTimeout = "OnlyDisplayNetworkTimeout";
    }
}
