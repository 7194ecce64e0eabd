namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ICustomPluginTitle
    {
    }
}
