namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.Drawings
{
    public static class PluginOpenArgs
    {
    }
}
