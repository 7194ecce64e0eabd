namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum ContextMenuType
    {
    }
}
