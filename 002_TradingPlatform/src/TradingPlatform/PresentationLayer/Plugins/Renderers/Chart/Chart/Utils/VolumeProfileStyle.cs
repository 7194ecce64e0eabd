/*
 * Drawing styles for a volume profile, from histogram variants to a plain line.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    public enum VolumeProfileStyle
    {
        Histogram,
        TransparentHistogram,
        LineHistogram,
        Line
    }
}
