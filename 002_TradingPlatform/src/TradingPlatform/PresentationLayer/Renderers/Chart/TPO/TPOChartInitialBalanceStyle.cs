/*
 * Initial balance styles for TPO charts: area or bar.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{

    public enum TPOChartInitialBalanceStyle
    {
        Area,
        Bar
    }
}
