/*
 * Draws the ladder's grid: a horizontal line on the bottom pixel of each price row, then a
 * vertical line at the right edge of each visible column in AutoSizedRenderers. Rows are laid out
 * downward from the top of the renderer's rectangle, each the model's Tick_HeightPixel high. The
 * pen colour comes from the theme and is set in OnThemeChanged.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Grid of the DOM ladder's rows: a line under every price level and one at the right edge of
    /// every visible column.
    /// </summary>
    internal class LevelRenderer : ScalperRendererBase
    {
        private readonly Level2ModelBase model;
        private readonly ColorResource lineColor = new ColorResource();

        public LevelRenderer(Level2ModelBase model)
        {
            this.model = model;
            this.AutoSizedRenderers = new List<DOMRendererBase>();
        }

        /// <summary>
        /// Columns whose edges get a line.
        /// </summary>
        public List<DOMRendererBase> AutoSizedRenderers { get; set; }

        public override void Draw(Graphics gr)
        {
            // With a row height of zero, every line would land on Y - 1. So nothing is drawn when
            // the height is zero or negative.
            if (!this.Visible || this.model == null || this.model.Tick_HeightPixel <= 0)
                return;

            for (int i = 1; i <= this.model.Items.Count; i++)
            {
                // Line i sits on the last pixel of row i. With Y = 0 and rows 20 pixels high,
                // lines fall at 19, 39 and 59, and the loop stops at the first line that would be
                // below the rectangle.
                int y = this.Rectangle.Y + i * this.model.Tick_HeightPixel - 1;
                if (y > this.Rectangle.Bottom)
                    break;
                gr.DrawLine(this.lineColor.Pen, this.Rectangle.Left, y, this.Rectangle.Right, y);
            }

            // Each line is drawn at Right - 1, so it stays inside the column's own rectangle.
            foreach (var column in this.AutoSizedRenderers)
                if (column.Visible)
                    gr.DrawLine(this.lineColor.Pen, column.Rectangle.Right - 1, this.Rectangle.Top, column.Rectangle.Right - 1, this.Rectangle.Bottom);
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
