namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    /// <summary>
    /// How often accumulated values start again from zero.
    /// </summary>
    public enum ResetStrategy
    {
        None,
        ByMarketData,
        ByTime,
        ByDOMSortByPriceReading
    }
}
