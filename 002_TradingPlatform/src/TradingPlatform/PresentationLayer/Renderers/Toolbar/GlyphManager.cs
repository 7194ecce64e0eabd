namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public static class GlyphManager
    {
    }
}
