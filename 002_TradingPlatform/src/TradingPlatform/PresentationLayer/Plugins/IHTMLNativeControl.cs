namespace TradingPlatform.PresentationLayer.Plugins
{
    public interface IHTMLNativeControl
    {
    }
}
