/*
 * TPO bar price types: none, open, close, or halfback.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartBarPriceType
    {
        None,
        Open,
        Close,
        Halfback,
    }
}
