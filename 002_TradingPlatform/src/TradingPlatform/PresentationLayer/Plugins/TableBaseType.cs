namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum TableBaseType
    {
    }
}
