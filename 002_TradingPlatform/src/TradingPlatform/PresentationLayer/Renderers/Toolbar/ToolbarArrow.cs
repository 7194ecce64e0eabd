namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    /// <summary>
    /// Glyphs of the toolbar's scroll arrows, by the direction they point.
    /// </summary>
    public static class ToolbarArrow
    {
        public const string Left = "\u25C0";
        public const string Right = "\u25B6";
        public const string Top = "\u25B2";
        public const string Bottom = "\u25BC";
    }
}
