/*
 * Names three window parameters as constants; each value is the constant's own name, so the key
 * and its text always match.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class WindowParameters
    {
        public const string HTML_SITE_ROOT = "HTML_SITE_ROOT";
        public const string LOCALIZATION_RESOURCE_FOLDER = "LOCALIZATION_RESOURCE_FOLDER";
        public const string SETTING_GROUP_VIEW = "SETTING_GROUP_VIEW";
    }
}
