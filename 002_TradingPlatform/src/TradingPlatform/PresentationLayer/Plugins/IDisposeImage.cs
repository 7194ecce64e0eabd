namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IDisposeImage
    {
    }
}
