/*
 * OCO click positions relative to the quotes: no quote, above, within the spread, or below.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum OCOMouseClickPosition
    {
        NoQuote,
        Above,
        Spread,
        Below,
    }
}
