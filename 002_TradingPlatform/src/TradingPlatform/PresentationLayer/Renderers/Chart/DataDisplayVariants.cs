/*
 * Value display variants: none, price, percent, or price with percent.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    public enum DataDisplayVariants
    {
        None,
        Price,
        Percent,
        PricePercent
    }
}
