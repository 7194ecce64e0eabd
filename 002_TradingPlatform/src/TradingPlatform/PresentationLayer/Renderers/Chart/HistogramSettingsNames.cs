/*
 * Holds the histogram's setting keys as string constants, each equal to its own name.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Keys used by the chart; each value is the key itself.
    /// </summary>
    public static class HistogramSettingsNames
    {
        /// <summary>
        /// Each value is the key itself, so changing a string here changes the key it stands for,
        /// not only its label.
        /// </summary>
        public const string DrawPOC = "DrawPOC";
        public const string DrawPOCPriceLabels = "DrawPOCPriceLabels";
        public const string DrawPOCVolumeLabels = "DrawPOCVolumeLabels";
        public const string ShowLabels = "ShowLabels";
        public const string ShowValueAreas = "ShowValueAreas";
        public const string ShowVAOnHistogram = "ShowVAOnHistogram";
        public const string ShowVAPriceLabels = "ShowVAPriceLabels";
        public const string ShowVolume = "ShowVolume";
    }
}
