namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Side that market depth content is aligned to.
    /// </summary>
    public enum MarketDepthDataRendererContentAligment
    {
        Left,
        Right
    }
}
