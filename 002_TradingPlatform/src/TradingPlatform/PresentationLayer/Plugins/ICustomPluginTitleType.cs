namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ICustomPluginTitleType
    {
    }
}
