
/*
 * Trade marker sizes: dependent on trade size, or fixed.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public enum TradesMarkerSizeType
    {
        DependsOnTradeSize,

        Fixed
    }
}
