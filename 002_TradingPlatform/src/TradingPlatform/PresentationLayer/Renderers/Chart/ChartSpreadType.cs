/*
 * Five spread display styles; None comes last, so zero means Area.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartSpreadType
    {
        Area,
        Lines,
        LinesWithPrices,
        Price,
        None,
    }
}
