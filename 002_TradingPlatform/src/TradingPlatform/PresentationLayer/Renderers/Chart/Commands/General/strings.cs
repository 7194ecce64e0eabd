namespace TradingPlatform.PresentationLayer.Renderers.Chart.Commands.General
{
    public static class strings
    {
    }
}
