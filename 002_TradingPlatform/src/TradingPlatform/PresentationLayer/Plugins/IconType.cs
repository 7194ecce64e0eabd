namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum IconType
    {
    }
}
