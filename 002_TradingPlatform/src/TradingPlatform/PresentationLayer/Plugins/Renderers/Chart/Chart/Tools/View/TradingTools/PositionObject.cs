namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools
{
    /// <summary>
    /// An open position shown on a chart (see <see cref="MainObject"/>).
    /// </summary>
    public sealed class PositionObject : MainObject
    {
    }
}
