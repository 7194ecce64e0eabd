namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public static class Link
    {
    }
}
