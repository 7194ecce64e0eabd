/*
 * Level2 order flow sizing: automatic, or a custom size.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public enum Level2OrderFlowSizeMode
    {
        Auto,
        Custom
    }
}
