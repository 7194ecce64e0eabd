namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    /// <summary>
    /// Glyphs of the window caption buttons.
    /// </summary>
    public class GlyphManager
    {
        public static GlyphManager Instance { get; } = new GlyphManager();

        public string GlyphMaximize => "\u25A1";
        public string GlyphClose => "\u2715";
        public string Glyph7bitMinimize => "\u2012";
        public string Glyph7bitMaximize => "\u25A1";
        public string Glyph7bitRestore => "\u2750";
        public string Glyph7bitQuickSettings => "\u2699";
    }
}
