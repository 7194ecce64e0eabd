namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IApplication
    {
    }
}
