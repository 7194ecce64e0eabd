/*
 * Content alignment for market depth data: left or right.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{

    public enum MarketDepthDataRendererContentAligment
    {
        Left,
        Right
    }
}
