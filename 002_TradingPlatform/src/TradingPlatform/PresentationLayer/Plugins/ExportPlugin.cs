/*
 * Holds the EXPORT_SCREEN key; the value equals the member name.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class ExportPlugin
    {
        public const string EXPORT_SCREEN = "EXPORT_SCREEN";
    }
}
