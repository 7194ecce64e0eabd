/*
 * Draws a toolbar button that can show an image or glyph, a text label, or both, on a rounded
 * background whose fill, border and text colors follow the current state. Layout and drawing share
 * cached sizes: CalculateTextSize measures the glyph and the text, and both CalcClientRectangle
 * and Draw run it first, so the widths and offsets they use come from the current Font. Draw
 * paints the background and border, then calls DrawContent, which hands image or glyph drawing to
 * the base class and prints the text itself. OnThemeChanged fills every color and brush from the
 * chosen ColorStyle, so custom colors have to be set after ColorStyle.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.DataBinding;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererButtonItem : ToolBarRendererImageButtonItem
    {
        #region Properties.ContentType

        /// <summary>
        /// Picks what the button shows: only text, only the inherited image or glyph, or an image
        /// or glyph followed by text. It drives the width in CalcClientRectangle and which parts
        /// DrawContent, DrawGlyph and DrawImage paint.
        /// </summary>
        public ToolBarRendererButtonItemContentType ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }
        #endregion Properties.ContentType
        #region Properties.Theme

        /// <summary>
        /// Setting this reapplies the theme at once, which overwrites every color and font brush
        /// below, including any set by hand earlier.
        /// </summary>
        public ToolBarRendererButtonItemColorStyle ColorStyle
        {
            get { return colorStyle; }
            set
            {
                colorStyle = value;
                OnThemeChanged();
            }
        }

        public Color BackGroundColorNormalState
        {
            get { return backGroundColorNormalState; }
            set { backGroundColorNormalState = value; }
        }

        public Color BackGroundColorHoverState
        {
            get { return backGroundColorHoverState; }
            set { backGroundColorHoverState = value; }
        }

        public Color BackGroundColorActiveHoverState
        {
            get { return backGroundColorActiveHoverState; }
            set { backGroundColorActiveHoverState = value; }
        }

        public Color BackGroundColorActiveState
        {
            get { return backGroundColorActiveState; }
            set { backGroundColorActiveState = value; }
        }

        public Color BackGroundColorDisabled
        {
            get { return disableBackGroundColor; }
            set { disableBackGroundColor = value; }
        }

        public Color BorderColorNormalState
        {
            get { return borderColorNormalState; }
            set { borderColorNormalState = value; }
        }
        public Color BorderColorHoverlState
        {
            get { return borderColorHoverState; }
            set { borderColorHoverState = value; }
        }
        public Color BorderColorDisabledState
        {
            get { return borderColorDisabledState; }
            set { borderColorDisabledState = value; }
        }

        public Color BorderColorActiveHoverState
        {
            get { return this.borderColorActiveHoverState; }
            set { this.borderColorActiveHoverState = value; }
        }

        /// <summary>
        /// Only OnThemeChanged can change this, through the private setter.
        /// </summary>
        public Color BorderColorActiveState
        {
            get { return borderColorActiveState; }
            private set { borderColorActiveState = value; }
        }

        #endregion Properties.Theme
        #region Properties.State

        /// <summary>
        /// Active only changes the text and glyph brushes; the background and border react to the
        /// inherited Checked flag instead.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }


        /// <summary>
        /// SetValue is used instead of a plain assignment so that bindings on the "text" key see
        /// the change.
        /// </summary>
        [Bindable("text")]
        public string Text
        {
            get { return text; }
            set
            {
                SetValue(ref text, value);
            }
        }
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }
        public Brush FontBrush
        {
            get { return fontBrush; }
            set { fontBrush = value; }
        }
        public Brush FontBrushDisabled
        {
            get { return fontBrushDisabled; }
            set { fontBrushDisabled = value; }
        }
        public Brush FontBrushHovered
        {
            get { return fontBrushHovered; }
            set { fontBrushHovered = value; }
        }
        public Brush FontBrushActiveHovered
        {
            get { return fontBrushActiveHovered; }
            set { fontBrushActiveHovered = value; }
        }
        public Brush FontBrushActive
        {
            get { return fontBrushActive; }
            set { fontBrushActive = value; }
        }

        /// <summary>
        /// Pixel offsets added to the text rectangle after it is laid out, used to nudge the label
        /// without changing the button width.
        /// </summary>
        public int TextCorrectionX
        {
            get { return this.textCorrectionX; }
            set { this.textCorrectionX = value; }
        }

        public int TextCorrectionY
        {
            get { return this.textCorrectionY; }
            set { this.textCorrectionY = value; }
        }
        #endregion Properties.State

        #region Variables
        /// <summary>
        /// Cached by CalculateTextSize. Both sizes keep their last value when the glyph or text
        /// becomes empty, so the width does not shrink when the label is cleared.
        /// </summary>
        private SizeF glyphSize;
        protected SizeF textSize;
        private ToolBarRendererButtonItemContentType contentType;
        private ToolBarRendererButtonItemColorStyle colorStyle;
        private bool active;

        // Theme
        private Color backGroundColorNormalState = Color.FromArgb(37, 46, 55);
        private Color backGroundColorHoverState = Color.FromArgb(37, 46, 55);
        private Color backGroundColorActiveHoverState = Color.FromArgb(7, 130, 160);
        private Color backGroundColorActiveState = Color.FromArgb(7, 130, 160);
        private Color disableBackGroundColor = Color.FromArgb(28, 38, 47);
        private Color borderColorNormalState = Color.FromArgb(19, 30, 40);
        private Color borderColorHoverState = Color.FromArgb(83, 92, 101);
        private Color borderColorDisabledState = Color.FromArgb(28, 38, 47);
        private Color borderColorActiveHoverState = Color.FromArgb(7, 130, 160);
        private Color borderColorActiveState = Color.FromArgb(110, 222, 250);


        /// <summary>
        /// Radius passed to Graph.DrawRoundedRectangle for both the fill and the border.
        /// </summary>
        protected int CornerRadius = 4;

        private string text;
        private Font font;
        /// <summary>
        /// These starting brushes are replaced by the constructor's call to OnThemeChanged for
        /// either color style.
        /// </summary>
        private Brush fontBrush = new SolidBrush(Color.White);
        private Brush fontBrushDisabled = new SolidBrush(Color.White);
        private Brush fontBrushHovered = new SolidBrush(Color.White);
        private Brush fontBrushActiveHovered = new SolidBrush(Color.White);
        private Brush fontBrushActive = new SolidBrush(Color.FromArgb(50, 219, 135));

        private int textCorrectionX;
        private int textCorrectionY;

        #endregion Variables

        #region Constants

        /// <summary>
        /// Gap between icon and text.
        /// </summary>
        private const int Gap = 5;

        #endregion Constants

        #region Constructors

        /// <summary>
        /// Font is set before OnThemeChanged so that the theme and the first measurement both see a
        /// font.
        /// </summary>
        public ToolBarRendererButtonItem()
        {
            Font = Resources.Fonts.UbuntuRegular12;
            OnThemeChanged();
        }

        #endregion Constructors

        #region Overrides
        /// <summary>
        /// Measures first, then lets the base class place the rectangle, then overrides only the
        /// width. The Image content type keeps the base width. Text needs 10 px of padding: a label
        /// measured at 42.7 px gives 42 + 10 = 52. ImageWithText adds the glyph or image width and
        /// Gap in front: a 16.3 px glyph gives 16 + 5 + 42 + 10 = 73.
        /// </summary>
        public override void CalcClientRectangle(int x, int y, Graphics gr)
        {
            CalculateTextSize(gr);
            base.CalcClientRectangle(x, y, gr);

            if (ContentType == ToolBarRendererButtonItemContentType.Text)
            {
                ClientRectangle.Width = (int)textSize.Width + 10;
            }

            if (ContentType == ToolBarRendererButtonItemContentType.ImageWithText)
            {
                if (Mode == ToolBarRendererImageButtonItemMode.Glyph)
                {
                    ClientRectangle.Width = (int)glyphSize.Width + Gap + (int)textSize.Width + 10;
                }
                else
                {
                    ClientRectangle.Width = Image.Width + Gap + (int)textSize.Width + 10;
                }
            }
        }

        /// <summary>
        /// Paints the foreground once the background is done. The image or glyph goes through
        /// base.Draw, which is skipped for pure text. The text goes through DrawString, which is
        /// skipped for pure image.
        /// </summary>
        protected virtual void DrawContent(Graphics gr)
        {
            if (ContentType != ToolBarRendererButtonItemContentType.Text)
            {
                base.Draw(gr);
            }

            if (ContentType != ToolBarRendererButtonItemContentType.Image)
            {
                // Order of precedence: disabled, then clicked (hover brush), then Active, then
                // hover. A clicked Active button therefore uses the hover brush and not the active
                // one.
                Brush fontBrush = FontBrush;
                if (!Enabled)
                {
                    fontBrush = FontBrushDisabled;
                }
                else if (State == ToolBarRendererBaseItemState.Clicked)
                {
                    fontBrush = FontBrushHovered;
                }
                else if (Active)
                {
                    fontBrush = FontBrushActive;
                }
                else if (State == ToolBarRendererBaseItemState.Hover)
                {
                    fontBrush = FontBrushHovered;
                }

                Rectangle imageWithTextClientRect;
                // With an image, the text box starts after the glyph or image plus Gap. For a 73
                // px button with a 16 px glyph at X = 100, the text box is X = 121 with width 57,
                // and the label is centered inside it.
                if (ContentType == ToolBarRendererButtonItemContentType.ImageWithText)
                {
                    imageWithTextClientRect = new Rectangle
                    {
                        Y = ClientRectangle.Y,
                        Height = ClientRectangle.Height
                    };

                    if (Mode == ToolBarRendererImageButtonItemMode.Glyph)
                    {
                        imageWithTextClientRect.X = ClientRectangle.X + Gap + (int)glyphSize.Width;
                        imageWithTextClientRect.Width = ClientRectangle.Width - (int)glyphSize.Width;
                    }
                    else
                    {
                        imageWithTextClientRect.X = ClientRectangle.X + Gap + Image.Width;
                        imageWithTextClientRect.Width = ClientRectangle.Width - Image.Width;
                    }
                }
                else
                {
                    imageWithTextClientRect = ClientRectangle;
                }

                // Corrections are applied last, so they shift the text in all three content
                // layouts the same way.
                imageWithTextClientRect.X += TextCorrectionX;
                imageWithTextClientRect.Y += TextCorrectionY;

                gr.DrawString(Text, Font, fontBrush, imageWithTextClientRect, Utils.StringFormatCenterCenter);
            }
        }

        /// <summary>
        /// Default takes every color from ThemeManager's current theme and uses alpha 127 for the
        /// disabled variants. Accent uses fixed colors, but it never assigns
        /// BackGroundColorActiveState or BorderColorActiveState. Those two keep whatever was there
        /// before: the field initializers, or the values from an earlier Default pass.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            switch (ColorStyle)
            {
                case ToolBarRendererButtonItemColorStyle.Default:
                    {
                        BackGroundColorNormalState = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
                        BackGroundColorHoverState = ThemeManager.Instance.CurrentTheme.PrimaryBackColor;
                        BackGroundColorActiveHoverState = ThemeManager.Instance.CurrentTheme.AccentColor;
                        BackGroundColorActiveState = ThemeManager.Instance.CurrentTheme.AccentColor;
                        BackGroundColorDisabled = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.PrimaryBackColor);

                        BorderColorNormalState = ThemeManager.Instance.CurrentTheme.PrimaryBorderColor;
                        BorderColorHoverlState = ThemeManager.Instance.CurrentTheme.AccentColor;
                        BorderColorDisabledState = Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.PrimaryBorderColor);
                        BorderColorActiveHoverState = ThemeManager.Instance.CurrentTheme.AccentHoverColor;
                        BorderColorActiveState = ThemeManager.Instance.CurrentTheme.AccentColor;

                        FontBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
                        FontBrushDisabled = new SolidBrush(Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.PrimaryTextColor));
                        FontBrushHovered = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
                        FontBrushActiveHovered = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
                        FontBrushActive = new SolidBrush(ThemeManager.Instance.CurrentTheme.ActiveTextColor);
                        break;
                    }

                case ToolBarRendererButtonItemColorStyle.Accent:
                    {
                        BackGroundColorNormalState = Color.FromArgb(0, 86, 108);
                        BackGroundColorHoverState = Color.FromArgb(7, 130, 160);
                        BackGroundColorDisabled = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
                        BackGroundColorActiveHoverState = Color.FromArgb(7, 130, 160);

                        BorderColorNormalState = Color.FromArgb(0, 86, 108);
                        BorderColorHoverlState = Color.FromArgb(7, 130, 160);
                        BorderColorDisabledState = ThemeManager.Instance.CurrentTheme.DisabledTextColor;
                        BorderColorActiveHoverState = Color.FromArgb(7, 130, 160);

                        FontBrush = new SolidBrush(Color.White);
                        FontBrushDisabled = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
                        FontBrushHovered = new SolidBrush(Color.White);
                        FontBrushActiveHovered = new SolidBrush(Color.White);
                        FontBrushActive = new SolidBrush(Color.FromArgb(50, 219, 135));
                        break;
                    }
            }
        }

        /// <summary>
        /// Text and glyph sizes are measured again here because DrawContent and DrawGlyph position
        /// things from them and the font may have changed since layout. The background and border
        /// go through the same precedence, so they change together.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            CalculateTextSize(gr);

            Color backgroundColor = BackGroundColorNormalState;
            if (!Enabled)
            {
                backgroundColor = BackGroundColorDisabled;
            }
            else if (State == ToolBarRendererBaseItemState.Hover && Checked)
            {
                backgroundColor = BackGroundColorActiveHoverState;
            }
            else if (State == ToolBarRendererBaseItemState.Hover)
            {
                backgroundColor = BackGroundColorHoverState;
            }
            else if (State == ToolBarRendererBaseItemState.Clicked)
            {
                backgroundColor = BackGroundColorHoverState;
            }
            else if (Checked)
            {
                backgroundColor = BackGroundColorActiveState;
            }

            // This runs after the state chain, so a checked button always gets the active-hover
            // background, even when hovered, clicked or disabled. The border still follows the
            // chain above.
            if (Checked)
            {
                backgroundColor = BackGroundColorActiveHoverState;
            }

            // Pens
            Pen borderPenNormalState = new Pen(BorderColorNormalState);
            Pen borderPenHoveredState = new Pen(BorderColorHoverlState);
            Pen borderPenDisabledState = new Pen(BorderColorDisabledState);
            Pen borderPenActiveHoveredState = new Pen(BorderColorActiveHoverState);
            Pen borderPenActiveState = new Pen(BorderColorActiveState);
            Pen borderToDraw = borderPenNormalState;

            if (!Enabled)
            {
                borderToDraw = borderPenDisabledState;
            }
            else if (State == ToolBarRendererBaseItemState.Hover && Checked)
            {
                borderToDraw = borderPenActiveHoveredState;
            }
            else if (State == ToolBarRendererBaseItemState.Hover)
            {
                borderToDraw = borderPenHoveredState;
            }
            else if (State == ToolBarRendererBaseItemState.Clicked)
            {
                borderToDraw = borderPenHoveredState;
            }
            else if (Checked)
            {
                borderToDraw = borderPenActiveState;
            }

            // Width and height are reduced by one because GDI+ draws a 1 px outline along the
            // right and bottom edges of its rectangle, which would otherwise fall one pixel
            // outside the client area.
            Rectangle rectToDraw = ClientRectangle;
            rectToDraw.Width--;
            rectToDraw.Height--;

            Graph.DrawRoundedRectangle(gr, rectToDraw, CornerRadius, Resources.DefaultBackGroundImage, backgroundColor, backgroundColor, Color.Empty, borderToDraw);

            DrawContent(gr);
        }

        /// <summary>
        /// Measures only non-empty strings, so an empty glyph or text leaves its cached size
        /// unchanged instead of zeroing it.
        /// </summary>
        private void CalculateTextSize(Graphics gr)
        {
            if (!string.IsNullOrEmpty(Glyph))
            {
                glyphSize = gr.MeasureString(Glyph, Font);
            }

            if (!string.IsNullOrEmpty(Text))
            {
                textSize = gr.MeasureString(Text, Font);
            }
        }

        /// <summary>
        /// Text content draws no glyph at all. ImageWithText ignores the given x and places the
        /// glyph at ClientRectangle.X + glyph width + Gap - 3; for a 16 px glyph at X = 100 that is
        /// 118. It also switches to the active brush while Active is set.
        /// </summary>
        public override void DrawGlyph(Graphics gr, string glyphToDraw, Font font, Brush brush, int x, int y, StringFormat stringFormat)
        {
            if (ContentType == ToolBarRendererButtonItemContentType.Image)
            {
                base.DrawGlyph(gr, glyphToDraw, font, brush, x, y, stringFormat);
            }
            else if (ContentType == ToolBarRendererButtonItemContentType.ImageWithText)
            {
                if (Active)
                {
                    brush = FontBrushActive;
                }

                base.DrawGlyph(gr, glyphToDraw, font, brush, ClientRectangle.X + (int)glyphSize.Width + Gap - 3, y, stringFormat);
            }
        }

        /// <summary>
        /// Only the ImageWithText case moves the image, pinning it to the top-left corner of the
        /// client rectangle. Text content draws no image.
        /// </summary>
        public override void DrawImage(Graphics gr, Image imageToDraw, int x, int y, int width, int height)
        {
            if (ContentType == ToolBarRendererButtonItemContentType.Image)
            {
                base.DrawImage(gr, imageToDraw, x, y, width, height);
            }
            else if (ContentType == ToolBarRendererButtonItemContentType.ImageWithText)
            {
                base.DrawImage(gr, imageToDraw, ClientRectangle.X, ClientRectangle.Y, width, height);
            }
        }

        #endregion

    }
}
