using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The text of a localization key, for the chart's drawings that name their items by key.
    /// </summary>
    public static class ChartStringExtensions
    {
        public static string Localized(this string key) => loc._(key);
    }
}
