/*
 * A themed text button. The constructor applies the theme's font and colours through 겅(). Each
 * colour setter rebuilds its brush or pen only when the colour actually changes. Drawing first
 * lets the base class recompute ClientRectangle, then passes that rectangle, the text, brush, pen
 * and font to 걼걽.겅. IsVisible is only stored here.
 */
using System;
using System.Drawing;
using static TradingPlatform.PresentationLayer.Plugins.Resources;
using TradingPlatform.PresentationLayer.Renderers;

namespace 걼
{
    internal class 걼겡 : 걼겵
    {
        private StringFormat stringFormat = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center };
        private bool isVisible;
        private Color textColor;
        private Brush textBrush;
        private Color borderColor;
        private Pen borderPen;
        private Color backgroundColor;
        private Brush backgroundBrush;

        public bool IsVisible
        {
            get => isVisible;
            set => isVisible = value;
        }

        public Color TextColor
        {
            get => textColor;
            set
            {
                // An equal colour returns early, so the existing brush is kept. The same holds for
                // the border and background setters.
                if (textColor.Equals(value))
                    return;

                textColor = value;
                textBrush = new SolidBrush(value);
            }
        }

        public Color BorderColor
        {
            get => borderColor;
            set
            {
                if (borderColor.Equals(value))
                    return;

                borderColor = value;
                borderPen = new Pen(value);
            }
        }

        public Color BackgroundColor
        {
            get => backgroundColor;
            set
            {
                if (backgroundColor.Equals(value))
                    return;

                backgroundColor = value;
                backgroundBrush = new SolidBrush(value);
            }
        }


        public 걼겡()
        {
            겅();
        }

        public override void 겅(Graphics graphics, int x, int y)
        {
            base.겅(graphics, x, y);
            // Passes the text colour itself rather than textBrush, along with the background brush
            // and border pen.
            걼걽.겅(graphics, ClientRectangle, 5, Text, backgroundBrush, TextColor, borderPen, false, stringFormat,
                Font, false, false);
        }

        /// <summary>
        /// Re-reads the current theme. The border and background both take SecondaryBackColor, so
        /// the border matches the fill.
        /// </summary>
        public override void 겅()
        {
            Font = Fonts.Regular10F;
            TextColor = ThemeManager.Instance.CurrentTheme.AccentTextColor;
            BorderColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            BackgroundColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
        }
    }
}
