namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public static class BridgeMessages
    {
    }
}
