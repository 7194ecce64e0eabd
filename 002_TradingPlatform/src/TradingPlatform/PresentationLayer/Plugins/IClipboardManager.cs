namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IClipboardManager
    {
    }
}
