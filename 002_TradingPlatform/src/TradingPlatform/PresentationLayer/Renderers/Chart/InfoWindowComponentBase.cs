using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// What the info window's components share: fonts, colours from the theme, the short mode
    /// (short labels) and abbreviation (short values), and a cache of the values of the bar shown.
    /// </summary>
    public abstract class InfoWindowComponentBase : IInfoWindowComponent
    {
        protected const int Padding = 4;
        protected const int Spacing = 10;

        private readonly Dictionary<string, string> cache = new Dictionary<string, string>();
        private int cachedBarIndex = int.MinValue;

        protected InfoWindowComponentBase()
        {
            this.ThemeChanged();
        }

        public Rectangle Bounds { get; set; }

        public bool Hover { get; set; }

        public int BarIndex { get; set; } = -1;

        public bool Abbreviate { get; set; }

        public bool ShortMode { get; set; }

        public Font LabelFont { get; set; } = SystemFonts.DefaultFont;

        public Font ValueFont { get; set; } = SystemFonts.DefaultFont;

        protected Color BackColor { get; private set; }

        protected Color HoverBackColor { get; private set; }

        protected Color LabelColor { get; private set; }

        protected Color ValueColor { get; private set; }

        protected Color BorderColor { get; private set; }

        public void ThemeChanged()
        {
            var theme = ThemeManager.Instance?.CurrentTheme;
            this.BackColor = Color.FromArgb(200, theme?.SecondaryBackColor ?? Color.Black);
            this.HoverBackColor = Color.FromArgb(235, theme?.SecondaryBackColor ?? Color.Black);
            this.LabelColor = theme?.SecondaryTextColor ?? Color.Gray;
            this.ValueColor = theme?.PrimaryTextColor ?? Color.White;
            this.BorderColor = theme?.SecondaryBorderColor ?? Color.DimGray;
            this.ClearCache();
        }

        public void ClearCache()
        {
            this.cache.Clear();
            this.cachedBarIndex = int.MinValue;
        }

        protected string GetLabel(IInfoWindowMenuItem item) => (this.ShortMode ? item.LocalizedShortLabel : item.LocatizedLongLabel) ?? string.Empty;

        /// <summary>
        /// The item's value for the bar shown, kept while the same bar is shown and the window is
        /// drawn without a ClearCache; a failing item shows nothing.
        /// </summary>
        protected string GetValue(IInfoWindowMenuItem item, ChartWindow window)
        {
            if (this.cachedBarIndex != this.BarIndex)
            {
                this.cache.Clear();
                this.cachedBarIndex = this.BarIndex;
            }
            string text;
            try
            {
                text = item.GetFormattedValue(this.BarIndex, this.Abbreviate) ?? string.Empty;
            }
            catch (Exception)
            {
                this.cache.TryGetValue(item.Id ?? string.Empty, out text);
                text ??= string.Empty;
            }
            this.cache[item.Id ?? string.Empty] = text;
            return text;
        }

        protected static List<IInfoWindowMenuItem> VisibleItems(List<IInfoWindowMenuItem> items) =>
            items?.Where(i => i != null && i.Visible).ToList() ?? new List<IInfoWindowMenuItem>();

        public abstract void Draw(Graphics gr, ChartWindow window, List<IInfoWindowMenuItem> items);

        /// <summary>
        /// Lays the items out in rows across the given width ("label value" pairs) starting at
        /// the top left of area, and draws them when draw is set; gives the height used.
        /// </summary>
        protected Size LayoutStrip(Graphics gr, ChartWindow window, List<IInfoWindowMenuItem> items, Rectangle area, bool draw)
        {
            int x = area.Left + Padding, y = area.Top + Padding;
            int rowHeight = (int)Math.Ceiling(Math.Max(this.LabelFont.GetHeight(gr), this.ValueFont.GetHeight(gr)));
            int maxRight = x;
            using var labelBrush = new SolidBrush(this.LabelColor);
            using var valueBrush = new SolidBrush(this.ValueColor);
            foreach (var item in items)
            {
                string label = this.GetLabel(item);
                string value = this.GetValue(item, window);
                var labelSize = gr.MeasureString(label, this.LabelFont);
                var valueSize = gr.MeasureString(value, this.ValueFont);
                int width = (int)Math.Ceiling(labelSize.Width + valueSize.Width);
                if (x > area.Left + Padding && x + width > area.Right - Padding)
                {
                    x = area.Left + Padding;
                    y += rowHeight;
                }
                if (draw)
                {
                    gr.DrawString(label, this.LabelFont, labelBrush, x, y);
                    gr.DrawString(value, this.ValueFont, valueBrush, x + labelSize.Width, y);
                }
                x += width + Spacing;
                maxRight = Math.Max(maxRight, x - Spacing);
            }
            return new Size(maxRight - area.Left + Padding, y + rowHeight + Padding - area.Top);
        }
    }
}
