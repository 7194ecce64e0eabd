namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum CustomPluginTitleType
    {
    }
}
