namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface ICustomPluginTitleUpdateType
    {
    }
}
