/*
 * Which point a series chart zoom preserves: the last bar, the middle, or the hovered bar.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum SeriesChartZoomingType
    {
        SaveLastBar, 
        SaveMiddle,
        SaveHoveredBar
    }
}
