namespace TradingPlatform.PresentationLayer.Plugins
{
    public class HtmlAction
    {
    }
}
