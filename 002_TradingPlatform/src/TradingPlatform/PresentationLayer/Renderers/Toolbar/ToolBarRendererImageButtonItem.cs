/*
 * A toolbar button drawn either from bitmaps or from glyph text in an icon font, depending on
 * Mode. The disabled, hover, clicked and checked states each have an optional image, glyph or
 * color. Draw picks the first variant that applies and falls back to the normal one when that
 * variant is unset. The color setters turn each color into a cached brush, where an empty color
 * clears the brush, and OnThemeChanged refills all five colors from the current theme. DrawImage
 * and DrawGlyph are virtual, so subclasses can replace just the final drawing call.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer.Native;
using static TradingPlatform.PresentationLayer.Plugins.Resources;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererImageButtonItem : ToolBarRendererBaseItem
    {
        private Image image;
        private Image hoverImage;
        private Image clickedImage;
        private Image disabledImage;
        private string glyph;
        private string hoverGlyph;
        private string clickedGlyph;
        private string disabledGlyph;
        private Font glyphFont = Fonts.IconsFont16;
        /// <summary>
        /// The default 16x16 size is what CalcClientRectangle uses; a parent can also write
        /// ClientRectangle directly.
        /// </summary>
        private int width = 16;
        private int height = 16;
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }
        public Image HoverImage
        {
            get
            {
                return hoverImage;
            }
            set
            {
                hoverImage = value;
            }
        }
        public Image ClickedImage
        {
            get
            {
                return clickedImage;
            }
            set
            {
                clickedImage = value;
            }
        }
        public Image DisabledImage
        {
            get
            {
                return disabledImage;
            }
            set
            {
                disabledImage = value;
            }
        }
        public string Glyph
        {
            get
            {
                return glyph;
            }
            set
            {
                glyph = value;
            }
        }
        public string HoverGlyph
        {
            get
            {
                return hoverGlyph;
            }
            set
            {
                hoverGlyph = value;
            }
        }
        public string ClickedGlyph
        {
            get
            {
                return clickedGlyph;
            }
            set
            {
                clickedGlyph = value;
            }
        }
        public string DisabledGlyph
        {
            get
            {
                return disabledGlyph;
            }
            set
            {
                disabledGlyph = value;
            }
        }
        public Font GlyphFont
        {
            get
            {
                return glyphFont;
            }
            set
            {
                glyphFont = value;
            }
        }
        /// <summary>
        /// Assign through GlyphColor, because only the setter rebuilds glyphBrush; writing this
        /// field leaves the brush in its old color.
        /// </summary>
        public Color glyphColor;
        private SolidBrush glyphBrush;
        public Color GlyphColor
        {
            get { return glyphColor; }
            set
            {
                glyphColor = value;
                // An empty color gives a null brush. For this default brush that means Draw skips
                // the glyph unless a state brush applies.
                if (glyphColor.IsEmpty)
                {
                    glyphBrush = null;
                }
                else
                {
                    glyphBrush = new SolidBrush(glyphColor);
                }
            }
        }
        public Color glyphHoverColor;
        private SolidBrush glyphHoverBrush;
        public Color GlyphHoverColor
        {
            get { return glyphHoverColor; }
            set
            {
                glyphHoverColor = value;
                if (glyphHoverColor.IsEmpty)
                {
                    glyphHoverBrush = null;
                }
                else
                {
                    glyphHoverBrush = new SolidBrush(glyphHoverColor);
                }
            }
        }
        /// <summary>
        /// This brush is used only while a checked button is hovered.
        /// </summary>
        public Color glyphActivHoverColor;
        private SolidBrush glyphActiveHoverBrush;
        public Color GlyphActiveHoverColor
        {
            get
            {
                return glyphActivHoverColor;
            }
            set
            {
                glyphActivHoverColor = value;
                if (glyphActivHoverColor.IsEmpty)
                {
                    glyphActiveHoverBrush = null;
                }
                else
                {
                    glyphActiveHoverBrush = new SolidBrush(glyphActivHoverColor);
                }
            }
        }
        public Color glyphActiveColor;
        private SolidBrush glyphActiveBrush;
        public Color GlyphActiveColor
        {
            get { return glyphActiveColor; }
            set
            {
                glyphActiveColor = value;
                if (glyphActiveColor.IsEmpty)
                {
                    glyphActiveBrush = null;
                }
                else
                {
                    glyphActiveBrush = new SolidBrush(glyphActiveColor);
                }
            }
        }
        public Color glyphDisabledColor;
        private SolidBrush glyphDisabledBrush;
        public Color GlyphDisabledColor
        {
            get { return glyphDisabledColor; }
            set
            {
                glyphDisabledColor = value;
                if (glyphDisabledColor.IsEmpty)
                {
                    glyphDisabledBrush = null;
                }
                else
                {
                    glyphDisabledBrush = new SolidBrush(glyphDisabledColor);
                }
            }
        }
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                width = value;
            }
        }
        public int Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }
        /// <summary>
        /// Checked affects only glyph mode, where it selects the active brushes.
        /// </summary>
        private bool isChecked;
        public bool Checked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
            }
        }
        private ToolBarRendererImageButtonItemMode mode;
        public ToolBarRendererImageButtonItemMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }
        /// <summary>
        /// Calling OnThemeChanged here makes sure the brushes exist before the first Draw.
        /// </summary>
        public ToolBarRendererImageButtonItem()
        {
            OnThemeChanged();
        }
        /// <summary>
        /// The Graphics argument is not needed, because the size comes from Width and Height.
        /// </summary>
        public override void CalcClientRectangle(int x, int y, Graphics gr)
        {
            ClientRectangle.X = x;
            ClientRectangle.Y = y;
            ClientRectangle.Width = Width;
            ClientRectangle.Height = Height;
        }
        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            if (Mode == ToolBarRendererImageButtonItemMode.Image)
            {
                var img = Image;
                // Disabled wins over hover, and hover wins over clicked. Example: a disabled
                // button under the pointer shows DisabledImage when one is set.
                if (!Enabled && DisabledImage != null)
                {
                    img = DisabledImage;
                }
                else if (State == ToolBarRendererBaseItemState.Hover && HoverImage != null)
                {
                    img = HoverImage;
                }
                else if (State == ToolBarRendererBaseItemState.Clicked && ClickedImage != null)
                {
                    img = ClickedImage;
                }
                if (img != null)
                {
                    // Centers the image's own size in the rectangle. Example: X=100, width 20 and
                    // a 16 px image give 100+10-8=102.
                    DrawImage(gr, img, ClientRectangle.X + ClientRectangle.Width / 2 - img.Width / 2,ClientRectangle.Top + ClientRectangle.Height / 2 - img.Height / 2, img.Width, img.Height);
                }
            }
            else
            {
                var glyph = Glyph;
                if (!Enabled && DisabledGlyph != null)
                {
                    glyph = DisabledGlyph;
                }
                else if (State == ToolBarRendererBaseItemState.Hover && HoverGlyph != null)
                {
                    glyph = HoverGlyph;
                }
                else if (State == ToolBarRendererBaseItemState.Clicked && ClickedGlyph != null)
                {
                    glyph = ClickedGlyph;
                }
                // Brush priority: disabled, then hover on a checked button (active-hover), then
                // plain hover, then clicked (drawn with the hover brush), then checked (active),
                // then the default.
                var brush = glyphBrush;
                if (!Enabled && glyphDisabledBrush != null)
                {
                    brush = glyphDisabledBrush;
                }
                else if (State == ToolBarRendererBaseItemState.Hover && glyphActiveHoverBrush != null && Checked)
                {
                    brush = glyphActiveHoverBrush;
                }
                else if (State == ToolBarRendererBaseItemState.Hover && glyphHoverBrush != null)
                {
                    brush = glyphHoverBrush;
                }
                else if (State == ToolBarRendererBaseItemState.Clicked && glyphActiveHoverBrush != null)
                {
                    brush = glyphHoverBrush;
                }
                else if (Checked && glyphActiveBrush != null)
                {
                    brush = glyphActiveBrush;
                }
                // A null glyph or a null brush, for example when GlyphColor is empty, draws
                // nothing.
                if (glyph != null && brush != null)
                {
                    var stringFormat = new StringFormat
                    {
                        LineAlignment = StringAlignment.Center,
                        Alignment = StringAlignment.Center
                    };
                    // Centered on the rectangle's midpoint and shifted 1 px down.
                    DrawGlyph(gr, glyph, GlyphFont, brush, ClientRectangle.X + ClientRectangle.Width / 2, ClientRectangle.Y + ClientRectangle.Height / 2 + 1, stringFormat);
                }
            }
        }
        /// <summary>
        /// Overridable so a subclass can change how the chosen image is painted while keeping the
        /// selection and centering.
        /// </summary>
        public virtual void DrawImage(Graphics gr, Image imageToDraw, int x, int y, int width, int height)
        {
            gr.DrawImage(imageToDraw, x, y, width, height);
        }
        public virtual void DrawGlyph(Graphics gr, string glyphToDraw, Font font, Brush brush, int x, int y, StringFormat stringFormat)
        {
            gr.DrawString(glyphToDraw, font, brush, x, y, stringFormat);
        }
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            GlyphColor = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
            GlyphDisabledColor = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
            // Hover, active-hover and active all take ActiveTextColor, so with the defaults a
            // checked button and a hovered one look the same.
            GlyphHoverColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            GlyphActiveHoverColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
            GlyphActiveColor = ThemeManager.Instance.CurrentTheme.ActiveTextColor;
        }
    }
}
