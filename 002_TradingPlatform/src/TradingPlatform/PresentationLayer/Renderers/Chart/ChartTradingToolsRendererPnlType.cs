/*
 * Units for showing profit and loss: currency, ticks or percents.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartTradingToolsRendererPnlType
    {
        Currency,
        Ticks,
        Percents
    }
}
