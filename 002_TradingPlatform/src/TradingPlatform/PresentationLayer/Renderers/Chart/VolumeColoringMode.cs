/*
 * Volume coloring: fixed, by bar, by difference, or by moving average.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum VolumeColoringMode
    {
        Fixed,
        ByBar,
        ByDifference,
        ByMovingAverage
    }
}
