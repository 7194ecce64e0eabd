/*
 * Side on which a histogram is placed; Right is the default zero value.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Utils
{
    public enum HistogramPosition
    {
        Right,
        Left,
    }
}
