namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IPluginTitle
    {
    }
}
