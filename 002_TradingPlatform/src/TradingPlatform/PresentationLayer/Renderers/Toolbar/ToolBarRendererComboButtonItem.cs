/*
 * Draws a toolbar button with a text label on the left and a dropdown icon on the right, on top of
 * the background and border painted by the inherited Draw. Its DrawContent replaces the parent's
 * version completely, so no image or glyph is painted. The text and the icon each pick a brush
 * from the Enabled, hover, clicked and Checked states. OnThemeChanged runs the parent's theme
 * first, then sets the icon brush and the hover text brush so that they win.
 */
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.PresentationLayer.Renderers.Toolbar
{
    public class ToolBarRendererComboButtonItem : ToolBarRendererButtonItem
    {
        #region Constants

        /// <summary>
        /// Width kept free at the right of the text box for the dropdown icon.
        /// </summary>
        private const int ComboBoxIconWidth = 20;
        private const string ComboboxIcon = "\uE949";

        #endregion Constants

        #region Private fields

        /// <summary>
        /// C# runs this initializer before the base constructor. The base constructor's virtual
        /// call to OnThemeChanged then replaces it with the theme color, and that replacement stays
        /// in place.
        /// </summary>
        private Brush comboBoxIconBrush = new SolidBrush(Color.White);

        private StringFormat stringFormatCenterCenter;

        #endregion Private fields

        #region Constructors

        public ToolBarRendererComboButtonItem()
        {
            // Despite its name, this format aligns text at the near (left) edge and centers it
            // vertically, with no wrapping, so a long label is cut at the icon area.
            this.stringFormatCenterCenter = new StringFormat
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap
            };
        }

        #endregion

        #region Properties

        public Brush ComboBoxIconBrush
        {
            get { return this.comboBoxIconBrush; }
            set { this.comboBoxIconBrush = value; }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// The text box is the client rectangle minus 20 px on the right, moved 5 px right plus
        /// TextCorrectionX. Brush precedence is disabled, hover and checked, hover, clicked, then
        /// checked.
        /// </summary>
        protected override void DrawContent(Graphics gr)
        {
            Rectangle imageWithTextClientRect = this.ClientRectangle;            
            imageWithTextClientRect.Width -= ComboBoxIconWidth;
            imageWithTextClientRect.X += TextCorrectionX + 5;
            imageWithTextClientRect.Y += TextCorrectionY;

            Brush fontBrush = FontBrush;
            if (!Enabled)
            {
                fontBrush = FontBrushDisabled;
            }
            else if (State == ToolBarRendererBaseItemState.Hover && Checked)
            {
                fontBrush = FontBrushActiveHovered;
            }
            else if (State == ToolBarRendererBaseItemState.Hover)
            {
                fontBrush = FontBrushHovered;
            }
            else if (State == ToolBarRendererBaseItemState.Clicked)
            {
                fontBrush = FontBrushHovered;
            }
            else if (Checked)
            {
                fontBrush = FontBrushActive;
            }

            gr.DrawString(Text, Font, fontBrush, imageWithTextClientRect, this.stringFormatCenterCenter);

            // The icon is drawn in the full client rectangle moved 5 px right and 1 px down,
            // aligned with Utils.StringFormatFarCenter. When hovered it keeps ComboBoxIconBrush,
            // and it switches to FontBrushActive when clicked or checked.
            Rectangle comboBoxIconRect = this.ClientRectangle;
            comboBoxIconRect.Y += 1;
            comboBoxIconRect.X += 5;

            Brush comboBoxIconBrush = ComboBoxIconBrush;
            if (!Enabled)
            {
                comboBoxIconBrush = FontBrushDisabled;
            }
            else if (State == ToolBarRendererBaseItemState.Hover && Checked)
            {
                comboBoxIconBrush = ComboBoxIconBrush;
            }
            else if (State == ToolBarRendererBaseItemState.Hover)
            {
                comboBoxIconBrush = ComboBoxIconBrush;
            }
            else if (State == ToolBarRendererBaseItemState.Clicked)
            {
                comboBoxIconBrush = FontBrushActive;
            }
            else if (Checked)
            {
                comboBoxIconBrush = FontBrushActive;
            }
            gr.DrawString(ComboboxIcon, Resources.Fonts.IconsFont18, comboBoxIconBrush, comboBoxIconRect, Utils.StringFormatFarCenter);
        }

        /// <summary>
        /// Calling base first matters: the parent's Default or Accent pass sets FontBrushHovered,
        /// and this line then replaces it.
        /// </summary>
        public override void OnThemeChanged()
        {
            base.OnThemeChanged();

            this.comboBoxIconBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            FontBrushHovered = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
        }

        #endregion Overrides
    }
}
