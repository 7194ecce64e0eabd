/*
 * Whether a tool draws in the background or the foreground.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartToolRendererDrawingType
    {
        Background,
        Foreground
    }
}
