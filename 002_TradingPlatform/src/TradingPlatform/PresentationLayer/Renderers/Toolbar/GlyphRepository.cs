namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public static class GlyphRepository
    {
        public const string ScrollArrow = ToolbarArrow.Right;
        public const string PanelItemBurger = "\u2261";
        public const string PanelItemClose = "\u2715";
    }
}
