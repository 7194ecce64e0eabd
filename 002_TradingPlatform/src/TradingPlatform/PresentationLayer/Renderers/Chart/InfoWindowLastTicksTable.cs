using System;
using System.Collections.Generic;
using System.Drawing;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// The floating info window: a table of labels and values at the place it was dragged to,
    /// kept inside the chart window.
    /// </summary>
    public class InfoWindowLastTicksTable : InfoWindowComponentBase
    {
        public override void Draw(Graphics gr, ChartWindow window, List<IInfoWindowMenuItem> items)
        {
            if (gr == null || window == null)
                return;
            var visible = VisibleItems(items);
            var labels = new List<string>();
            var values = new List<string>();
            float labelWidth = 0, valueWidth = 0;
            foreach (var item in visible)
            {
                string label = this.GetLabel(item);
                string value = this.GetValue(item, window);
                labels.Add(label);
                values.Add(value);
                labelWidth = Math.Max(labelWidth, gr.MeasureString(label, this.LabelFont).Width);
                valueWidth = Math.Max(valueWidth, gr.MeasureString(value, this.ValueFont).Width);
            }
            int rowHeight = (int)Math.Ceiling(Math.Max(this.LabelFont.GetHeight(gr), this.ValueFont.GetHeight(gr)));
            int width = (int)Math.Ceiling(labelWidth + valueWidth) + 2 * Padding + Spacing;
            int height = visible.Count * rowHeight + 2 * Padding;

            Rectangle client = window.ClientRectangle;
            int x = Math.Max(client.Left + 1, Math.Min(this.Bounds.X, client.Right - width - 1));
            int y = Math.Max(client.Top + 1, Math.Min(this.Bounds.Y, client.Bottom - height - 1));
            this.Bounds = new Rectangle(x, y, width, height);

            using (var back = new SolidBrush(this.Hover ? this.HoverBackColor : this.BackColor))
                gr.FillRectangle(back, this.Bounds);
            using (var border = new Pen(this.BorderColor))
                gr.DrawRectangle(border, this.Bounds);
            using var labelBrush = new SolidBrush(this.LabelColor);
            using var valueBrush = new SolidBrush(this.ValueColor);
            for (int i = 0; i < labels.Count; i++)
            {
                float rowY = y + Padding + i * rowHeight;
                gr.DrawString(labels[i], this.LabelFont, labelBrush, x + Padding, rowY);
                gr.DrawString(values[i], this.ValueFont, valueBrush, x + Padding + labelWidth + Spacing, rowY);
            }
        }
    }
}
