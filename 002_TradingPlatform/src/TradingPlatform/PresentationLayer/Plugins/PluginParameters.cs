namespace TradingPlatform.PresentationLayer.Plugins
{
    public class PluginParameters
    {
    }
}
