namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public static class Glyph7bit
    {
    }
}
