namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Crosshair style; None hides it.
    /// </summary>
    public enum CrossHairMode
    {
        None,
        Usual,
        Advanced
    }
}
