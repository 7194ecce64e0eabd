namespace TradingPlatform.PresentationLayer.Renderers.LadderView
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Ladder centering: none, automatic, or keep the price in view.
    /// </summary>
    public enum AutoCenteringMode
    {
        NoCentering,
        AutoCentering,
        KeepInView
    }
}
