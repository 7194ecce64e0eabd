/*
 * Two orientations for laying out chart plates; Vertical is 0, the default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartPlateRendererAlignmentMode
    {
        Vertical,
        Horizontal
    }
}
