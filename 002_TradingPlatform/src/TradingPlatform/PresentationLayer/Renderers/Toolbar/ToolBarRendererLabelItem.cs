/*
 * A text label whose width comes from measuring its text with the given Graphics, unless a fixed
 * width is requested, and which draws the text centered in its rectangle with a theme-colored
 * brush.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererLabelItem : ToolBarRendererBaseItem
    {
        private int measuredWidth;
        public string Text
        {
            get; set;
        }
        public Font Font
        {
            get; set;
        } = new Font(Resources.Fonts.UbuntuBold, 8, FontStyle.Bold);
        public Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                foreColor = value;
                // A new brush is built on each set, because Draw uses only the brush.
                foreBrush = new SolidBrush(foreColor);
            }
        }
        public StringFormat StringFormat
        {
            get; set;
        } = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        public int Height
        {
            get; set;
        } = 16;
        public bool UseFixedWidth
        {
            get; set;
        } = false;
        public int FixedWidth
        {
            get; set;
        }
        private Color foreColor;
        private SolidBrush foreBrush;
        public ToolBarRendererLabelItem()
        {
            // This replaces the property initializer's font, and OnThemeChanged then sets
            // ForeColor so a brush exists before the first Draw.
            Font = Resources.Fonts.UbuntuBold8;
            OnThemeChanged();
        }
        public override void CalcClientRectangle(int x, int y, Graphics gr)
        {
            ClientRectangle.X = x;
            ClientRectangle.Y = y;
            // Adds 2 px to the truncated measurement. Example: 57.8 becomes 57+2=59. The
            // measurement is taken even when FixedWidth is used.
            measuredWidth = (int)(gr.MeasureString(Text, Font).Width) + 2;
            ClientRectangle.Width = UseFixedWidth ? FixedWidth : measuredWidth;
            ClientRectangle.Height = Height;
        }
        public override void Draw(Graphics gr)
        {
            // Nothing is drawn for null or empty text, or before a font and brush are set.
            if (Font != null && foreBrush != null && !string.IsNullOrEmpty(Text))
            {
                // Draws from the rectangle's center point, and the centered StringFormat spreads
                // the text around it.
                gr.DrawString(Text, Font, foreBrush, ClientRectangle.X + ClientRectangle.Width / 2,ClientRectangle.Y + ClientRectangle.Height / 2, StringFormat);
            }
        }
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            ForeColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }
    }
}
