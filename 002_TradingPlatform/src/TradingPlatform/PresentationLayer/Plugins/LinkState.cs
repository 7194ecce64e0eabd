namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum LinkState
    {
    }
}
