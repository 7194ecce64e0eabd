namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Drawing;
    /// <summary>
    /// Text colours of an item drawn in a table cell (a link, a glyph button), normal, hovered and
    /// disabled, and the same when its row is selected.
    /// </summary>
    public class TableItemStyle
    {
        public Color FontNormal;
        public Color FontHovered;
        public Color FontDisabled;
        public Color SelectedFontNormal;
        public Color SelectedFontHovered;
        public Color SelectedFontDisabled;
    }
}
