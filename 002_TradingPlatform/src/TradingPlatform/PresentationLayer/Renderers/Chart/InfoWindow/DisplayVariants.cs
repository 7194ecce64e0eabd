namespace TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Info window is hidden, shown separately, or follows the cursor.
    /// </summary>
    public enum DisplayVariants
    {
        Hidden,
        SeparateWindow,
        AttachedToCursor
    }
}
