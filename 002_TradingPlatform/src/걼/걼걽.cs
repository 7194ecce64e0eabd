using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.PresentationLayer.Renderers;

namespace 걼
{
    /// <summary>
    /// Drawing of the platform's plates and buttons: a rectangle with rounded corners, filled and
    /// outlined, with an optional text inside it, and a text with a one-pixel shadow.
    /// </summary>
    public static class 걼걽
    {
        /// <summary>
        /// Draws a plate with all four corners rounded; squareTop and squareBottom keep the top or
        /// bottom corners square (a plate joined to another one there).
        /// </summary>
        /// <param name="radius">Corner radius in pixels.</param>
        /// <param name="text">Text drawn inside; null or empty draws none.</param>
        /// <param name="backBrush">Fill; null draws no fill.</param>
        /// <param name="foreColor">Text color; empty uses the theme's primary text color.</param>
        /// <param name="borderPen">Outline; null draws none.</param>
        /// <param name="shadow">Draws a soft shadow one pixel below the plate.</param>
        /// <param name="textPadding">Inset of the text from the plate's sides, in pixels.</param>
        public static void 겅(Graphics gr, Rectangle rect, int radius, string text, Brush backBrush, Color foreColor, Pen borderPen, bool shadow = false, StringFormat format = null, Font font = null, bool squareTop = false, bool squareBottom = false, int textPadding = 2)
        {
            var rounded = RectangleEdgeFilter.All;
            if (squareTop)
                rounded &= ~(RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.TopRight);
            if (squareBottom)
                rounded &= ~(RectangleEdgeFilter.BottomLeft | RectangleEdgeFilter.BottomRight);

            겅(gr, rect, radius, text, backBrush, foreColor, borderPen, shadow, format, font, rounded, Point.Empty, textPadding);
        }

        /// <summary>
        /// Draws a plate whose rounded corners are those named in roundedCorners (the others stay
        /// square, so plates laid side by side share a flat edge).
        /// </summary>
        /// <param name="textOffset">Shift of the text from its place in the plate.</param>
        /// <param name="borderInset">Inset of the outline from the plate's edge, in pixels.</param>
        public static void 겅(Graphics gr, Rectangle rect, int radius, string text, Brush backBrush, Color foreColor, Pen borderPen, bool shadow, StringFormat format, Font font, RectangleEdgeFilter roundedCorners, Point textOffset, int textPadding = 2, int borderInset = 0)
        {
            if (gr == null || rect.Width <= 0 || rect.Height <= 0)
                return;

            var smoothing = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            try
            {
                if (shadow)
                {
                    var shadowRect = rect;
                    shadowRect.Offset(0, 1);
                    using (var shadowPath = CreatePath(shadowRect, radius, roundedCorners))
                    using (var shadowBrush = new SolidBrush(Color.FromArgb(60, Color.Black)))
                        gr.FillPath(shadowBrush, shadowPath);
                }

                using (var path = CreatePath(rect, radius, roundedCorners))
                {
                    if (backBrush != null)
                        gr.FillPath(backBrush, path);
                }

                if (borderPen != null)
                {
                    var borderRect = rect;
                    borderRect.Inflate(-borderInset, -borderInset);
                    // The outline runs inside the plate, one pixel short of its right and bottom edge.
                    borderRect.Width -= 1;
                    borderRect.Height -= 1;
                    if (borderRect.Width > 0 && borderRect.Height > 0)
                    {
                        using (var borderPath = CreatePath(borderRect, radius, roundedCorners))
                            gr.DrawPath(borderPen, borderPath);
                    }
                }
            }
            finally
            {
                gr.SmoothingMode = smoothing;
            }

            if (string.IsNullOrEmpty(text))
                return;

            var textRect = new Rectangle(rect.X + textPadding + textOffset.X, rect.Y + textOffset.Y, rect.Width - 2 * textPadding, rect.Height);
            var color = foreColor.IsEmpty ? ThemeManager.Instance.CurrentTheme.PrimaryTextColor : foreColor;
            using (var textBrush = new SolidBrush(color))
                gr.DrawString(text, font ?? SystemFonts.DefaultFont, textBrush, textRect, format ?? CenterFormat);
        }

        /// <summary>
        /// Draws a plate with all corners rounded and its text centred in the given color.
        /// </summary>
        public static void 겅(Graphics gr, Rectangle rect, string text, Font font, Brush backBrush, Pen borderPen, Color textColor, StringFormat format, int radius)
        {
            겅(gr, rect, radius, text, backBrush, textColor, borderPen, false, format, font, RectangleEdgeFilter.All, Point.Empty);
        }

        /// <summary>
        /// Draws the text with a one-pixel shadow: below it or above it, or for Themed below on a
        /// dark theme and above on a light one. A null shadowBrush shades with the theme's back
        /// color.
        /// </summary>
        public static void 겅(Graphics gr, string text, Font font, Brush brush, Brush shadowBrush, Rectangle rect, StringFormat format, TextShadowDirection direction)
        {
            if (gr == null || string.IsNullOrEmpty(text))
                return;

            font = font ?? SystemFonts.DefaultFont;
            var theme = ThemeManager.Instance.CurrentTheme;
            if (direction == TextShadowDirection.Themed)
                direction = theme.PrimaryBackColor.GetBrightness() < 0.5f ? TextShadowDirection.Down : TextShadowDirection.Up;

            var shadowRect = rect;
            shadowRect.Offset(0, direction == TextShadowDirection.Down ? 1 : -1);
            if (shadowBrush != null)
                gr.DrawString(text, font, shadowBrush, shadowRect, format);
            else
            {
                using (var themedShadow = new SolidBrush(Color.FromArgb(160, theme.PrimaryBackColor)))
                    gr.DrawString(text, font, themedShadow, shadowRect, format);
            }

            gr.DrawString(text, font, brush, rect, format);
        }

        private static readonly StringFormat CenterFormat = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter,
            FormatFlags = StringFormatFlags.NoWrap
        };

        /// <summary>
        /// Outline of the rectangle with the named corners rounded (the radius is limited to half
        /// the shorter side).
        /// </summary>
        internal static GraphicsPath CreatePath(Rectangle rect, int radius, RectangleEdgeFilter roundedCorners)
        {
            var path = new GraphicsPath();
            int r = Math.Max(0, Math.Min(radius, Math.Min(rect.Width, rect.Height) / 2));
            int d = 2 * r;
            if (r == 0 || roundedCorners == RectangleEdgeFilter.None)
            {
                path.AddRectangle(rect);
                return path;
            }

            if (roundedCorners.HasFlag(RectangleEdgeFilter.TopLeft))
                path.AddArc(rect.X, rect.Y, d, d, 180, 90);
            else
                path.AddLine(rect.X, rect.Y, rect.X, rect.Y);

            if (roundedCorners.HasFlag(RectangleEdgeFilter.TopRight))
                path.AddArc(rect.Right - d, rect.Y, d, d, 270, 90);
            else
                path.AddLine(rect.Right, rect.Y, rect.Right, rect.Y);

            if (roundedCorners.HasFlag(RectangleEdgeFilter.BottomRight))
                path.AddArc(rect.Right - d, rect.Bottom - d, d, d, 0, 90);
            else
                path.AddLine(rect.Right, rect.Bottom, rect.Right, rect.Bottom);

            if (roundedCorners.HasFlag(RectangleEdgeFilter.BottomLeft))
                path.AddArc(rect.X, rect.Bottom - d, d, d, 90, 90);
            else
                path.AddLine(rect.X, rect.Bottom, rect.X, rect.Bottom);

            path.CloseFigure();
            return path;
        }
    }
}
