namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public class ToolsRenderer
    {
    }
}
