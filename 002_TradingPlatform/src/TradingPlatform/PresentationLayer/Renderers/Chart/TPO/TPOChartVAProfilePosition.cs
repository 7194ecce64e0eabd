namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Where the value area profile is placed.
    /// </summary>
    public enum TPOChartVAProfilePosition
    {
        RightFront,
        RightLeft,
        LeftRear
    }
}
