/*
 * Price calculation styles: from the period, or from a price range.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum PriceCalculatingStyle
    {
        FromPeriod,
        
        PriceRange
    }
}
