namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public static class Glyph7bit
    {
        public const string Delete = "\u2715";
    }
}
