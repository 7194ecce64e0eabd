/*
 * Groups for TPO statistic items: general, volume, delta, and trades.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartStatisticRendererItemGroup
    {
        General,
        Volume,
        Delta,
        Trades
    }
}
