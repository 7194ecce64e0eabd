namespace TradingPlatform.PresentationLayer.Plugins
{
    public enum HtmlInsertPosition
    {
    }
}
