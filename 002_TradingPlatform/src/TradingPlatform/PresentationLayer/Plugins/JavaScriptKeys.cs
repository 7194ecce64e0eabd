/*
 * Key names matching the standard KeyboardEvent.key values for Enter and Escape.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class JavaScriptKeys
    {
        public const string KEY_ENTER = "Enter";
        public const string KEY_ESCAPE = "Escape";
    }
}
