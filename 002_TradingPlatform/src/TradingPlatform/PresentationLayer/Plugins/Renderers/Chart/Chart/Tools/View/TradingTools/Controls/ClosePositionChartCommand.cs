namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.Chart.Tools.View.TradingTools.Controls
{
    public class ClosePositionChartCommand
    {
    }
}
