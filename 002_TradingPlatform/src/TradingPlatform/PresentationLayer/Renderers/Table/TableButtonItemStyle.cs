namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Drawing;
    /// <summary>
    /// Colours of a button drawn in a table cell, normal, hovered and disabled, and the same when its
    /// row is selected.
    /// </summary>
    public class TableButtonItemStyle : TableItemStyle
    {
        public Color BackGroundColorNormal;
        public Color BackGroundColorHover;
        public Color BackGroundColorDisabled;
        public Color BorderColorNormal;
        public Color BorderColorHover;
        public Color BorderColorDisabled;

        public Color SelectedBackGroundColorNormal;
        public Color SelectedBackGroundColorHover;
        public Color SelectedBackGroundColorDisabled;
        public Color SelectedBorderColorNormal;
        public Color SelectedBorderColorHover;
        public Color SelectedBorderColorDisabled;
    }
}
