/*
 * Mouse moving modes for market depth data, with None as zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public enum MarketDepthDataRendererMouseMovingMode
    {
        None,
        Resizing,
        ColumnResing
    }
}
