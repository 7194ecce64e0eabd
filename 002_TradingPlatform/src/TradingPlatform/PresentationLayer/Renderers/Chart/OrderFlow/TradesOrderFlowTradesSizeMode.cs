
/*
 * Trade size modes for order flow: automatic or custom.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public enum TradesOrderFlowTradesSizeMode
    {
        Auto,
        Custom
    }
}
