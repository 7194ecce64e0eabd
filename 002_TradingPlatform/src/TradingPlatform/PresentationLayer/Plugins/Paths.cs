namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class Paths
    {
    }
}
