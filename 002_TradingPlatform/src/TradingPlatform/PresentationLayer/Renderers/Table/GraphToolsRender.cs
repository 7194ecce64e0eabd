/*
 * Draws the controls that table cells hold with GDI+. DrawButton fills the rectangle, outlines it,
 * then draws optional text. PaintCheckBox draws an outlined box, then a tick when checked or a
 * filled inner square when indeterminate, and puts the caller's smoothing mode back afterwards.
 * Pens and brushes made here are disposed within each call.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    /// <summary>
    /// Draws the controls that table cells hold: buttons and check boxes.
    /// </summary>
    public static class GraphToolsRender
    {
        public static void DrawButton(Graphics g, Rectangle rect, string text, Font font, Brush backBrush, Pen borderPen, Color foreColor, StringFormat format, int radius)
        {
            g.FillRectangle(backBrush, rect);
            // Width and height less one keep the outline inside rect, because DrawRectangle covers
            // one pixel more than the size it is given.
            g.DrawRectangle(borderPen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
            if (!string.IsNullOrEmpty(text))
            {
                // The text brush is made from foreColor for this call only, and the caller's
                // format places the text within rect.
                using (var textBrush = new SolidBrush(foreColor))
                    g.DrawString(text, font, textBrush, rect, format);
            }
        }

        public static void PaintCheckBox(Graphics g, Rectangle rect, CheckState state)
        {
            // The caller's smoothing mode is saved and restored at the end, so anti-aliasing
            // applies only to the box and the tick.
            var oldMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (var pen = new Pen(SystemColors.ControlDark))
                g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);

            if (state == CheckState.Checked)
            {
                using (var pen = new Pen(SystemColors.ControlText, 2))
                {
                    // For a 13x13 box at (0,0), the tick runs through (3,6), (5,9) and (10,3).
                    g.DrawLines(pen, new[]
                    {
                        new Point(rect.X + 3, rect.Y + rect.Height / 2),
                        new Point(rect.X + rect.Width / 2 - 1, rect.Bottom - 4),
                        new Point(rect.Right - 3, rect.Y + 3),
                    });
                }
            }
            else if (state == CheckState.Indeterminate)
            {
                // The inner square is inset by 4 pixels on each side, so a 13-pixel box gets a
                // 5-pixel square. Unchecked draws only the border.
                g.FillRectangle(SystemBrushes.ControlText, rect.X + 4, rect.Y + 4, rect.Width - 8, rect.Height - 8);
            }

            g.SmoothingMode = oldMode;
        }
    }
}
