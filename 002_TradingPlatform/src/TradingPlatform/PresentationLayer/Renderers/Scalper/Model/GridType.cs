namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Model
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Grid lines: none or horizontal only.
    /// </summary>
    public enum GridType
    {
        None,
        Horizontal
    }
}
