/*
 * Draws a totals row under the ladder that writes the TotalText of each visible column inside that
 * column's horizontal range. A size column uses its own TotalAlignment for this, and every other
 * column is centred. Unlike the total bar, this row has no border line, and it keeps 2 px of
 * padding on each side.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Row under the market depth ladder with the total of each visible column that has one (the
    /// summed size of a side), in the column's total format.
    /// </summary>
    internal class TotalsRenderer : ScalperRendererBase
    {
        private readonly ScalperGeneralSettings generalSettings;
        private readonly Level2ModelBase model;
        private readonly List<ColumnRenderer> columns;
        private readonly ColorResource textColor = new ColorResource();
        private readonly StringFormat defaultFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        public TotalsRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, List<ColumnRenderer> columns)
        {
            this.generalSettings = generalSettings;
            this.model = model;
            this.columns = columns;
        }

        public override void Draw(Graphics gr)
        {
            if (!this.Visible)
                return;

            base.Draw(gr);
            foreach (var column in this.columns)
            {
                if (!column.Visible)
                    continue;

                string total = column.TotalText;
                if (string.IsNullOrEmpty(total))
                    continue;

                // When a size column leaves TotalAlignment null, the centred default format is
                // used.
                var format = (column as SizeColumnRenderer)?.TotalAlignment ?? this.defaultFormat;
                // Worked example: a column at x 100 that is 80 px wide gets a text area from x 102
                // that is 76 px wide.
                var cell = new Rectangle(column.Rectangle.X + 2, this.Rectangle.Y, column.Rectangle.Width - 4, this.Rectangle.Height);
                gr.DrawString(total, this.generalSettings.MainTextFont, this.textColor.Brush, cell, format);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            this.BackColor = ThemeManager.Instance.CurrentTheme.SecondaryBackColor;
            this.textColor.Color = ThemeManager.Instance.CurrentTheme.PrimaryTextColor;
        }

        public override void Dispose()
        {
            this.textColor.Dispose();
            base.Dispose();
        }
    }
}
