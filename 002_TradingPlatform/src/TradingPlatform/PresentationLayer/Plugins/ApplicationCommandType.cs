namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum ApplicationCommandType
    {
    }
}
