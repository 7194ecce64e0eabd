namespace TradingPlatform.PresentationLayer.Plugins
{
    public static class PluginArgNames
    {
    }
}
