/*
 * Zoom types for a chart window; Common is the only member.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartWindowZoomType
    {
        Common
    }
}
