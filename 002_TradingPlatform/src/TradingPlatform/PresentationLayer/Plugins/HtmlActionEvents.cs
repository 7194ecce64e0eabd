/*
 * Holds the page event name click as a constant.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class HtmlActionEvents
    {
        public const string Click = "click";
    }
}
