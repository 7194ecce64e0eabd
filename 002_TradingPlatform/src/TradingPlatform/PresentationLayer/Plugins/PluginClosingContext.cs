/*
 * Reason a plugin or window closes; Unknown is the default argument.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum PluginClosingContext
    {
        Unknown,
        User,
        CloseWorkspace,
        CloseApplication,
    }
}
