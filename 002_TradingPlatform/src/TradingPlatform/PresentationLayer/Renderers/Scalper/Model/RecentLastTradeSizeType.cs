namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Shows only the last trade size or a running total.
    /// </summary>
    public enum RecentLastTradeSizeType
    {
        OnlyLast,

        Cumulative
    }
}
