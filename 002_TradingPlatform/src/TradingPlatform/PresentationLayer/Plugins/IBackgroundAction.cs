namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IBackgroundAction
    {
    }
}
