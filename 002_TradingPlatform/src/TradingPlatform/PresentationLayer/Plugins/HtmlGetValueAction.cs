namespace TradingPlatform.PresentationLayer.Plugins
{
    public class HtmlGetValueAction
    {
    }
}
