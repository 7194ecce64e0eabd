/*
 * Draws the ladder's grid over its rectangle according to LinesMode. Vertical lines follow the
 * right edges of the visible non-separator columns held in Columns. Horizontal lines repeat once
 * per row height taken from the model.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Grid lines of the market depth ladder: vertical lines at the right edge of the visible
    /// columns, horizontal lines between the rows, or both.
    /// </summary>
    internal class GridRenderer : ScalperRendererBase
    {
        private readonly Level2ModelBase model;
        private readonly ColorResource lineColor = new ColorResource();

        public GridRenderer(Level2ModelBase model)
        {
            this.model = model;
            this.Columns = new List<ColumnRenderer>();
            // Both kinds of line are drawn by default.
            this.LinesMode = GridLinesMode.Both;
        }

        public List<ColumnRenderer> Columns { get; }

        public GridLinesMode LinesMode { get; set; }

        public override void Draw(Graphics gr)
        {
            if (!this.Visible)
                return;

            // Every mode other than Horizontal draws vertical lines.
            if (this.LinesMode != GridLinesMode.Horizontal)
            {
                foreach (var column in this.Columns)
                    if (column.Visible && !column.IsSeparator)
                        gr.DrawLine(this.lineColor.Pen, column.Rectangle.Right - 1, this.Rectangle.Top, column.Rectangle.Right - 1, this.Rectangle.Bottom);
            }

            if (this.LinesMode != GridLinesMode.Vertical && this.model != null && this.model.Tick_HeightPixel > 0)
            {
                // Lines sit on the last pixel of each row. With Top 0 and a row height of 18 they
                // fall at y 17, 35, 53 and so on up to the bottom. A row height of zero or less
                // skips the loop, which could otherwise never end.
                for (int y = this.Rectangle.Top + this.model.Tick_HeightPixel - 1; y < this.Rectangle.Bottom; y += this.model.Tick_HeightPixel)
                    gr.DrawLine(this.lineColor.Pen, this.Rectangle.Left, y, this.Rectangle.Right, y);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.lineColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryBorderColor;
        }

        public override void Dispose()
        {
            this.lineColor.Dispose();
            base.Dispose();
        }
    }
}
