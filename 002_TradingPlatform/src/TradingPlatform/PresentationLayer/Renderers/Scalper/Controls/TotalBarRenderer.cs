/*
 * Draws a footer under the ladder with a top border line. Under each visible column that has a
 * total, it writes the column's TotalText centred across that column's width. Columns decide their
 * own totals, and one whose text is empty, such as a size column with a zero or NaN total, is
 * skipped. The column list is shared by reference, so changes the owner makes to it show up on the
 * next Draw.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.LadderView.Model;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace TradingPlatform.PresentationLayer.Renderers.Scalper.Controls
{
    /// <summary>
    /// Bar under the DOM ladder with the total of each visible column that has one, under that
    /// column.
    /// </summary>
    internal class TotalBarRenderer : ScalperRendererBase
    {
        private readonly ScalperGeneralSettings generalSettings;
        private readonly Level2ModelBase model;
        private readonly List<DOMRendererBase> columns;
        private readonly ColorResource textColor = new ColorResource();
        private readonly ColorResource borderColor = new ColorResource();
        private readonly StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

        public TotalBarRenderer(ScalperGeneralSettings generalSettings, Level2ModelBase model, List<DOMRendererBase> columns)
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
            // A line across the top edge separates the bar from the ladder above it.
            gr.DrawLine(this.borderColor.Pen, this.Rectangle.Left, this.Rectangle.Top, this.Rectangle.Right, this.Rectangle.Top);

            foreach (var column in this.columns)
            {
                if (!column.Visible)
                    continue;

                string total = column.TotalText;
                if (string.IsNullOrEmpty(total))
                    continue;

                // The cell takes its x and width from the column and its y and height from the
                // bar, so each total sits right under its column.
                var cell = new Rectangle(column.Rectangle.X, this.Rectangle.Y, column.Rectangle.Width, this.Rectangle.Height);
                gr.DrawString(total, this.generalSettings.MainTextFont, this.textColor.Brush, cell, this.format);
            }
        }

        public override void OnThemeChanged()
        {
            base.OnThemeChanged();
            var theme = ThemeManager.Instance.CurrentTheme;
            this.BackColor = theme.SecondaryBackColor;
            this.textColor.Color = theme.PrimaryTextColor;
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
