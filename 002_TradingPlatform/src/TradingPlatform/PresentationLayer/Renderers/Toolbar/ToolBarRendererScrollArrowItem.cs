/*
 * A square scroll arrow drawn as a glyph over a translucent background. Its three colors live in
 * ColorResource objects, which supply brushes and are released in Dispose. The 20x20 size is fixed
 * in the constructor, so layout only moves it. Font and colors are assigned only in
 * OnThemeChanged, which the constructor does not call, so OnThemeChanged has to run before the
 * first Draw.
 */
using System;
using System.Drawing;
using static TradingPlatform.PresentationLayer.Plugins.Resources;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererScrollArrowItem : ToolBarRendererBaseItem, IDisposable
    {
        public string ArrowGlyph
        {
            get; set;
        }
        private Color backGroundColor;
        public Color BackGroundColor
        {
            get { return backGroundColor; }
            set { backGroundColor = value;
                // An alpha of 200 out of 255 lets the content underneath show through slightly.
                backgroundColorResource.Color = Color.FromArgb(200,value);}
        }
        public Font Font
        {
            get; private set;
        }
        private readonly ColorResource backgroundColorResource;
        private readonly ColorResource arrowColorResource;
        private readonly ColorResource arrowHoverColorResource;
        public ToolBarRendererScrollArrowItem()
        {
            ClientRectangle.Width = 20;
            ClientRectangle.Height = 20;
            ArrowGlyph = GlyphRepository.ScrollArrow;
            backgroundColorResource = new ColorResource();
            arrowColorResource = new ColorResource();
            arrowHoverColorResource = new ColorResource();
        }
        public override void CalcClientRectangle(int x, int y, Graphics gr)
        {
            ClientRectangle.X = x;
            ClientRectangle.Y = y;
        }
        public override void Draw(Graphics gr)
        {
            gr.FillRectangle(backgroundColorResource.Brush, ClientRectangle);
            // Any state other than None, hover or clicked, uses the hover color.
            if (State != ToolBarRendererBaseItemState.None)
            {
                gr.DrawString(ArrowGlyph, Font, arrowHoverColorResource.Brush, ClientRectangle, CenteredFormat);
            }
            else
            {
                gr.DrawString(ArrowGlyph, Font, arrowColorResource.Brush, ClientRectangle, CenteredFormat);
            }
        }
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            Font = Fonts.IconsFont10;
            BackGroundColor = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
            arrowColorResource.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            arrowHoverColorResource.Color = ThemeManager.Instance.CurrentTheme.AccentTextColor;
        }
        /// <summary>
        /// Releases the three color resources this item owns.
        /// </summary>
        public void Dispose()
        {
            backgroundColorResource?.Dispose();
            arrowColorResource?.Dispose();
            arrowHoverColorResource?.Dispose();
        }
        /// <summary>
        /// A single static format is shared by every arrow instance.
        /// </summary>
        private static readonly StringFormat CenteredFormat = new StringFormat() { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center };
    }
}
