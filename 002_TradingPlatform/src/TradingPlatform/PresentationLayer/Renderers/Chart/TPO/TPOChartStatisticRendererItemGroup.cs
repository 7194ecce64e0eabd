namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Group a statistic item belongs to.
    /// </summary>
    public enum TPOChartStatisticRendererItemGroup
    {
        General,
        Volume,
        Delta,
        Trades
    }
}
