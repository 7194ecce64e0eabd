namespace TradingPlatform.PresentationLayer.Plugins.Scalper.DOMRenderer
{
    public class BaseProvider
    {
    }
}
