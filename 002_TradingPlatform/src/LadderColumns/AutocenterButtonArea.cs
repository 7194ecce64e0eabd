/*
 * Draws a small arrow button at the top or bottom of a ladder area when the DOM model reports an
 * autocenter direction, and resets the model's scale when the button is clicked. Draw rebuilds
 * buttonRectangle on every paint from CenterDirection. The mouse handlers hit-test against
 * whatever rectangle the last paint left, so clicks and hover only register where the button was
 * last drawn. OnThemeChanged creates the font, brushes and format that Draw uses, so it has to run
 * before the first paint.
 */
namespace LadderColumns
{
    using System;
using System.Drawing;
using System.Drawing.Text;
using LadderAreas;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.LadderView;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

    internal class AutocenterButtonArea : LadderAreaBase
    {
        private Font iconFont;

        private Brush buttonBrush;

        private Brush buttonHoverBrush;

        private Brush buttonTextBrush;

        private Brush buttonTextHoverBrush;

        private StringFormat centerFormat;

        private bool isHovered;

        private Rectangle buttonRectangle;

        private readonly DOMDataModelBase domModel;

        public AutocenterButtonArea(Level2ModelBase model)
            : base(model)
        {
            // The model must be a DOMDataModelBase; Draw reads CenterDirection through this
            // reference.
            domModel = base.Model as DOMDataModelBase;
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            iconFont = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.IconsFont10;
            buttonBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentColor);
            buttonHoverBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentHoverColor);
            buttonTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
            buttonTextHoverBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
            centerFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
        }

        public override void Draw(Graphics gr)
        {
            base.Draw(gr);
            // Cleared first so that a direction outside the handled cases leaves no clickable area
            // from an earlier paint.
            buttonRectangle = Rectangle.Empty;
            string text = string.Empty;
            switch (domModel.CenterDirection)
            {
                case ScalperAutocenterDirection.None:
                    buttonRectangle = Rectangle.Empty;
                    return;
                case ScalperAutocenterDirection.Up:
                    text = Strings.UpArrowIcon();
                    // Centred horizontally, 20 px below the top: for an area at X 0 with width 100
                    // the button sits at X 37, and it is 25 wide and 20 high.
                    buttonRectangle = new Rectangle(base.Rectangle.X + (base.Rectangle.Width - 25) / 2, base.Rectangle.Y + 20, 25, 20);
                    break;
                case ScalperAutocenterDirection.Down:
                    text = Strings.DownArrowIcon();
                    // Mirrors the Up case at the bottom: the button's top is 40 px above the
                    // area's bottom edge, which leaves a 20 px gap below it.
                    buttonRectangle = new Rectangle(base.Rectangle.X + (base.Rectangle.Width - 25) / 2, base.Rectangle.Bottom - 20 - 20, 25, 20);
                    break;
            }

            Brush brush = (isHovered ? buttonTextHoverBrush : buttonTextBrush);
            Brush brush2 = (isHovered ? buttonHoverBrush : buttonBrush);
            gr.FillRectangle(brush2, buttonRectangle);
            gr.DrawString(text, iconFont, brush, buttonRectangle, centerFormat);
        }

        public override bool ProcessMouseClick(ScalperMouseNativeEventArgs e)
        {
            if (buttonRectangle.Contains(e.Location))
            {
                // The click is consumed, and the ladder rows are rebuilt after the scale reset.
                e.NeedRecalculateItems = true;
                base.Model.ResetScale();
                return true;
            }

            return false;
        }

        public override bool ProcessMouseMove(ScalperMouseNativeEventArgs e)
        {
            // Hover only toggles the flag; the changed colours appear on the next Draw.
            if (buttonRectangle.Contains(e.Location))
            {
                isHovered = true;
                return true;
            }

            isHovered = false;
            return false;
        }

        public override bool ProcessMouseLeave(EventArgs e)
        {
            return base.ProcessMouseLeave(e);
        }

        public override bool ProcessKeyDown(NativeKeyEventArgs e)
        {
            return base.ProcessKeyDown(e);
        }
    }
}
