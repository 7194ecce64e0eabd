namespace TradingPlatform.PresentationLayer.Plugins.ViewControllers
{
    public static class HtmlEvent
    {
    }
}
