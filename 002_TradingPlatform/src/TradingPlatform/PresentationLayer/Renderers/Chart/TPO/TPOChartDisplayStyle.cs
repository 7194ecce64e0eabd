namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Profiles are drawn as letters or as boxes.
    /// </summary>
    public enum TPOChartDisplayStyle
    {
        Letters,
        Boxes
    }
}
