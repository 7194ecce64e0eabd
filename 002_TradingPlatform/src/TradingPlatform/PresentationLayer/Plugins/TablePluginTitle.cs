namespace TradingPlatform.PresentationLayer.Plugins
{
    public class TablePluginTitle
    {
    }
}
