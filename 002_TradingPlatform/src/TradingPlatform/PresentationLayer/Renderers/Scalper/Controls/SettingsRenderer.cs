/*
 * Draws the header bar over the ladder and builds its column menu. Draw takes the horizontal span
 * of each visible column in AutoSizedRenderers, centres the column's HeaderText in it and adds a
 * divider at the column's right edge, then draws a line along the bar's bottom. GetMenuItems turns
 * the same list into checkable items. Each item toggles a column's Visible flag and then raises
 * AutoSizedColumnsChanged for the owner to react to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Native;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Header bar of the DOM ladder: the caption of every visible column above it. Its context
    /// menu shows or hides the columns.
    /// </summary>
    internal class SettingsRenderer : ScalperRendererBase
    {
        private readonly ScalperGeneralSettings generalSettings;
        private readonly ColorResource textColor = new ColorResource();
        private readonly ColorResource borderColor = new ColorResource();
        /// <summary>
        /// A caption too wide for its column is cut with an ellipsis and never wraps.
        /// </summary>
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        public SettingsRenderer(ScalperGeneralSettings generalSettings)
        {
            this.generalSettings = generalSettings;
            this.AutoSizedRenderers = new List<DOMRendererBase>();
        }

        public bool AllowSetColumnsVisibility { get; set; }

        /// <summary>
        /// Columns whose captions the bar shows.
        /// </summary>
        public List<DOMRendererBase> AutoSizedRenderers { get; set; }

        /// <summary>
        /// Raised after a column was shown or hidden from the menu.
        /// </summary>
        public event Action AutoSizedColumnsChanged;

        public override void Draw(Graphics gr)
        {
            if (!this.Visible)
                return;

            // The base drawing comes first, so the captions and lines go on top of it.
            base.Draw(gr);
            foreach (var column in this.AutoSizedRenderers)
            {
                if (!column.Visible)
                    continue;

                // Only the horizontal extent comes from the column; the height is the bar's own.
                var cell = new Rectangle(column.Rectangle.X, this.Rectangle.Y, column.Rectangle.Width, this.Rectangle.Height);
                gr.DrawString(column.HeaderText, this.generalSettings.MainTextFont, this.textColor.Brush, cell, this.format);
                gr.DrawLine(this.borderColor.Pen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom);
            }
            gr.DrawLine(this.borderColor.Pen, this.Rectangle.Left, this.Rectangle.Bottom - 1, this.Rectangle.Right, this.Rectangle.Bottom - 1);
        }

        public override IEnumerable<NativeMenuItem> GetMenuItems(NativeMouseEventArgs e)
        {
            // The menu is offered only when column visibility may be changed, the bar is visible
            // and the click falls inside it. Otherwise the base items are returned.
            if (!this.AllowSetColumnsVisibility || !this.Visible || !this.Rectangle.Contains(e.X, e.Y))
                return base.GetMenuItems(e);

            // Hidden columns are left out of the menu entirely, unlike columns that are merely not
            // Visible, which appear unchecked. A column with no header text is listed by its Name.
            return this.AutoSizedRenderers.Where(c => !c.Hidden).Select(column => new NativeMenuItem
            {
                Text = string.IsNullOrEmpty(column.HeaderText) ? column.Name : column.HeaderText,
                Checked = column.Visible,
                Action = item =>
                {
                    // The last visible column stays, so the ladder never loses all its columns.
                    if (column.Visible && this.AutoSizedRenderers.Count(c => c.Visible) == 1)
                        return;
                    // This flips the column's own Visible flag, which Draw reads, and then tells
                    // listeners that the set of shown columns changed.
                    column.Visible = !column.Visible;
                    this.AutoSizedColumnsChanged?.Invoke();
                }
            }).ToList();
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            var theme = ThemeManager.Instance.CurrentTheme;
            // The bar uses the theme's secondary background and text colours, with the background
            // set through the inherited BackColor.
            this.BackColor = theme.SecondaryBackColor;
            this.textColor.Color = theme.SecondaryTextColor;
            this.borderColor.Color = theme.PrimaryBorderColor;
        }

        public override void Dispose()
        {
            this.textColor.Dispose();
            this.borderColor.Dispose();
            base.Dispose();
        }
    }
}
