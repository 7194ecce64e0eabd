namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IBound
    {
    }
}
