/*
 * Layout direction for a simple info window renderer.
 */
namespace TradingPlatform.PresentationLayer.Plugins.Renderers.OptionsAnalyserChart
{
    public enum SimpleInfoWindowRendererMode
    {
        Horizontal,
        Vertical
    }
}
