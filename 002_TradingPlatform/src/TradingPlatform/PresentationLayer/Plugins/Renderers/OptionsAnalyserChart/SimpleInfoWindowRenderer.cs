using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.OptionsAnalyserChart
{
    /// <summary>
    /// A small panel of labelled values drawn over a chart. Horizontal lays the items out in a
    /// row ("Label value", wrapping to the next row at the clip's right edge); Vertical stacks
    /// them, labels in one column and values in the next. The panel is kept inside the clip.
    /// </summary>
    public class SimpleInfoWindowRenderer
    {
        private readonly List<SimpleInfoWindowItem> items;

        public SimpleInfoWindowRenderer(IEnumerable<SimpleInfoWindowItem> items)
        {
            this.items = items?.ToList() ?? new List<SimpleInfoWindowItem>();
        }

        public IReadOnlyList<SimpleInfoWindowItem> Items => this.items;

        public SimpleInfoWindowRendererMode Mode { get; set; } = SimpleInfoWindowRendererMode.Horizontal;

        public Color ItemDefaultLabelColor { get; set; } = Color.Gray;

        public Color ItemDefaultValueColor { get; set; } = Color.White;

        public Color BackgroundColor { get; set; } = Color.Black;

        public Color BorderColor { get; set; } = Color.Empty;

        public int ItemLeftPadding { get; set; } = 5;

        public int ItemRightPadding { get; set; } = 5;

        /// <summary>
        /// Height of one row in pixels.
        /// </summary>
        public int Height { get; set; } = 20;

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        /// <summary>
        /// The bounds of the last drawn panel.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Sets the value of the item with that id; unknown ids are ignored.
        /// </summary>
        public void SetItemValue(string id, string value)
        {
            var item = this.items.FirstOrDefault(i => i.Id == id);
            if (item != null)
                item.Value = value ?? string.Empty;
        }

        /// <summary>
        /// Shows or hides the item with that id (rows that have nothing to show are hidden);
        /// unknown ids are ignored.
        /// </summary>
        public void SetItemValue(string id, bool visible)
        {
            var item = this.items.FirstOrDefault(i => i.Id == id);
            if (item != null)
                item.Visible = visible;
        }

        public void Update(string id, string value) => this.SetItemValue(id, value);

        public void Draw(Graphics gr, Point location, Rectangle clip)
        {
            var visible = this.items.Where(i => i.Visible).ToList();
            if (gr == null || visible.Count == 0 || this.Font == null)
                return;
            var labelSizes = visible.Select(i => gr.MeasureString(i.Label ?? string.Empty, this.Font)).ToList();
            var valueSizes = visible.Select(i => gr.MeasureString(i.Value ?? string.Empty, this.Font)).ToList();
            var cells = new List<(SimpleInfoWindowItem item, int x, int y, int labelWidth)>();
            int width, height;
            if (this.Mode == SimpleInfoWindowRendererMode.Vertical)
            {
                int labelWidth = (int)Math.Ceiling(labelSizes.Max(s => s.Width));
                int valueWidth = (int)Math.Ceiling(valueSizes.Max(s => s.Width));
                width = this.ItemLeftPadding + labelWidth + this.ItemRightPadding + valueWidth + this.ItemRightPadding;
                height = visible.Count * this.Height;
                for (int i = 0; i < visible.Count; i++)
                    cells.Add((visible[i], this.ItemLeftPadding, i * this.Height, labelWidth + this.ItemRightPadding));
            }
            else
            {
                int maxWidth = Math.Max(1, clip.Right - location.X);
                int x = 0, y = 0;
                width = 0;
                for (int i = 0; i < visible.Count; i++)
                {
                    int labelWidth = (int)Math.Ceiling(labelSizes[i].Width);
                    int cellWidth = this.ItemLeftPadding + labelWidth + (int)Math.Ceiling(valueSizes[i].Width) + this.ItemRightPadding;
                    if (x > 0 && x + cellWidth > maxWidth)
                    {
                        x = 0;
                        y += this.Height;
                    }
                    cells.Add((visible[i], x + this.ItemLeftPadding, y, labelWidth));
                    x += cellWidth;
                    width = Math.Max(width, x);
                }
                height = y + this.Height;
            }

            // The panel is moved back inside the clip when it would cross its right or bottom edge.
            int left = Math.Max(clip.Left, Math.Min(location.X, clip.Right - width));
            int top = Math.Max(clip.Top, Math.Min(location.Y, clip.Bottom - height));
            this.Bounds = new Rectangle(left, top, width, height);

            using (var back = new SolidBrush(this.BackgroundColor))
                gr.FillRectangle(back, this.Bounds);
            if (!this.BorderColor.IsEmpty)
            {
                using var border = new Pen(this.BorderColor);
                gr.DrawRectangle(border, this.Bounds);
            }

            foreach (var (item, x, y, labelWidth) in cells)
            {
                float textY = top + y + (this.Height - this.Font.GetHeight(gr)) / 2;
                using (var labelBrush = new SolidBrush(item.LabelColor.IsEmpty ? this.ItemDefaultLabelColor : item.LabelColor))
                    gr.DrawString(item.Label ?? string.Empty, this.Font, labelBrush, left + x, textY);
                using (var valueBrush = new SolidBrush(item.ValueColor.IsEmpty ? this.ItemDefaultValueColor : item.ValueColor))
                    gr.DrawString(item.Value ?? string.Empty, this.Font, valueBrush, left + x + labelWidth, textY);
            }
        }
    }
}
