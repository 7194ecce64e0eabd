namespace TradingPlatform.PresentationLayer.Renderers.Chart.TPO
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// Direction that letters stack; None applies no direction.
    /// </summary>
    public enum TPOChartLetterDirection
    {
        Up,
        Down,
        None,
    }
}
