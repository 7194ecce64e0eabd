namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Bar price that is marked; None marks nothing.
    /// </summary>
    public enum TPOChartBarPriceType
    {
        None,
        Open,
        Close,
        Halfback,
    }
}
