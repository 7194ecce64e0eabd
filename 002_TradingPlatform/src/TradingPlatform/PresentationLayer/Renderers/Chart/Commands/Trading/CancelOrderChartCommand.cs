namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Trading
{
    public class CancelOrderChartCommand
    {
    }
}
