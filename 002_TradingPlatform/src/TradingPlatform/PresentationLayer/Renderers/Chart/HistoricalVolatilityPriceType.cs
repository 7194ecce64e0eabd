/*
 * Price inputs for historical volatility; Last is the zero default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum HistoricalVolatilityPriceType
    {
        Last,
        BID_Plus_ASK_DivBy_2,
        OHLC_DivBy_4,
        OHL_DivBy_3
    }
}
