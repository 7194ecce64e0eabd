/*
 * An empty public class in the chart renderers namespace that declares no members.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class S_FractalRenderer
    {
    }
}
