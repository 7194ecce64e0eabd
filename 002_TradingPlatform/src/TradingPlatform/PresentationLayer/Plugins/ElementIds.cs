/*
 * Holds the settings content element id; the value equals the member name.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class ElementIds
    {
        public const string DIV_SETTINGS_CONTENT = "DIV_SETTINGS_CONTENT";
    }
}
