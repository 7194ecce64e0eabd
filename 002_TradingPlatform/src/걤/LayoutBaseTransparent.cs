/*
 * Lays out a cursor info panel as one horizontal strip of label-value pairs over a translucent
 * background. LayoutBottomTransparent and LayoutTopTransparent run the shared sizing in
 * LayoutBaseTransparent, then pin the strip near the chart's bottom-left or top-left. Value widths
 * pass through a WidthCache keyed by row id, so each row's value slot keeps its widest measured
 * size until a font change clears the cache. When the chart's trading tools zone is visible, the
 * strip starts 30 px further right and is 30 px narrower.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걤
{
    internal class LayoutBottomTransparent : LayoutBaseTransparent
    {
        /// <summary>
        /// Отступ панели от крайнего нижнего края.
        /// </summary>
        private const int BOTTOM_OFFSET = 25;

        protected override void CalculateBounds(Graphics graphics, ChartWindow chart, List<IInfoWindowMenuItem> rows)
        {
            base.CalculateBounds(graphics, chart, rows);

            var bounds = Bounds;

            bounds.X = chart.ClientRectangle.Location.X + 2;
            // Places the strip 25 px above the client bottom and 2 px in from the left, keeping
            // the base width and height.
            bounds.Y = chart.ClientRectangle.Bottom - BOTTOM_OFFSET;

            Bounds = bounds;
        }
    }

    internal class LayoutTopTransparent : LayoutBaseTransparent
    {
        protected override void CalculateBounds(Graphics graphics, ChartWindow chart, List<IInfoWindowMenuItem> rows)
        {
            base.CalculateBounds(graphics, chart, rows);

            var bounds = Bounds;

            // Puts the top-left corner 3 px in from each client edge.
            bounds.X = chart.ClientRectangle.Location.X + 3;
            bounds.Y = chart.ClientRectangle.Location.Y + 3;

            Bounds = bounds;
        }
    }

    internal class LayoutBaseTransparent : 걼.InfoWindowBase
    {
        private Brush hoverLabelBrush;
        private Brush hoverValueBrush;

        /// <summary>
        /// Created in the constructor body, which runs after the base constructor has already
        /// called 겅 and set both fonts.
        /// </summary>
        private 걼.WidthCache widthCache;

        protected override int LABEL_INDENT
        {
            get { return 1; }
        }

        public override Font LabelFont
        {
            get
            {
                return base.LabelFont;
            }

            set
            {
                base.LabelFont = value;
                // Cached widths were measured with the previous font, so they are dropped.
                this.ResetWidthCache();
            }
        }

        public override Font ValueFont
        {
            get
            {
                return base.ValueFont;
            }

            set
            {
                base.ValueFont = value;
                this.ResetWidthCache();
            }
        }

        public LayoutBaseTransparent() : base()
        {
            widthCache = new 걼.WidthCache();
        }

        public void ResetWidthCache()
        {
            // Null-conditional because the base constructor's 겅 call sets LabelFont and ValueFont
            // before widthCache exists.
            widthCache?.Clear();
        }

        protected override void DrawBackground(Graphics graphics, ChartWindow chart)
        {
            var rectangle = new Rectangle();
            // The background starts at GetStartPoint, so it shifts right with the rows when the
            // trading zone is visible.
            var startPoint = GetStartPoint(chart);

            rectangle.Location = startPoint;
            rectangle.Width = Bounds.Width - 4;
            rectangle.Height = Bounds.Height;

            걼.걼걽.겅(graphics, rectangle, 7, j.ll.걁(), backgroundBrush, System.Drawing.Color.Empty, null, false, null, null, false, false, 2);
        }

        protected override void DrawRow(Graphics graphics, IInfoWindowMenuItem row, ref int x, ref int y, ChartWindow chart)
        {
            var rectangle = new Rectangle();

            // All rows share one line: y is never advanced, and each pair moves x right by its
            // label width and then its value width.
            rectangle.Y = y - 1 + 5;
            rectangle.X = x;
            // MeasureLabel clamps the label width to 10..300 px.
            rectangle.Width = this.MeasureLabel(row, graphics);
            rectangle.Height = RowHeight;

            rectangle = 걼.InfoWindowBase.ClipToChart(rectangle, chart);

            if (rectangle.IsEmpty)
                return;

            var brush = Hover ? hoverLabelBrush : labelBrush;

            graphics.DrawString(this.GetLabel(row), LabelFont, brush, rectangle, stringFormat);

            x = x + rectangle.Width;

            rectangle.X = x;
            rectangle.Width = this.MeasureValue(row, graphics);

            rectangle = 걼.InfoWindowBase.ClipToChart(rectangle, chart);

            if (rectangle.IsEmpty)
                return;

            this.DrawValue(graphics, row, ref x, ref y, rectangle);
        }

        protected override Point GetStartPoint(ChartWindow chart)
        {
            var startPoint = base.GetStartPoint(chart);

            // Если пользовательская панель торговли отображается на чарте то немного изменяем координаты.
            var tradingTools = chart.GetRenderer<ChartTradingToolsRenderer>();
            if (tradingTools != null && tradingTools.TradingZoneVisible)
            {
                // Shifts the strip past the 30 px trading tools zone.
                startPoint = new Point(startPoint.X + 30, startPoint.Y);
            }

            return startPoint;
        }

        protected override void CalculateBounds(Graphics graphics, ChartWindow chart, List<IInfoWindowMenuItem> rows)
        {
            // X and Y keep their previous values; the Bottom and Top subclasses set them after
            // this runs.
            var bounds = Bounds;
            var width = 0;

            foreach (var row in rows)
            {
                width += this.MeasureRow(graphics, row);
            }

            var clientRectangle = chart.ClientRectangle;

            // The sum of every row's label and value widths plus 10 px, capped at the client
            // width.
            width += 10;

            if (width > clientRectangle.Width)
            {
                width = clientRectangle.Width;
            }

            // Height follows the value font's em size, not RowHeight, plus 10 px.
            bounds.Height = ((int)ValueFont.Size) + 10;

            //30 - ширина панели с кнопками покупки продажи
            var tradingTools = chart.GetRenderer<ChartTradingToolsRenderer>();
            // Also capped at the client width minus 30 when the trading zone shows, then reduced
            // by 4. Example: rows totalling 400 px in a 350 px client with the zone visible give
            // min(320, 400) - 4 = 316.
            bounds.Width = Math.Min(tradingTools != null && tradingTools.TradingZoneVisible ? clientRectangle.Width - 30 : clientRectangle.Width, width) - 4;

            Bounds = bounds;
        }

        protected override int MeasureLabel(IInfoWindowMenuItem row, Graphics graphics)
        {
            var width = base.MeasureLabel(row, graphics);

            return ClampWidth(width);
        }

        protected override int MeasureValue(IInfoWindowMenuItem row, Graphics graphics)
        {
            var width = base.MeasureValue(row, graphics);
            // Clamped to 10..300 px, then the cache returns the widest width seen for this row id.
            return this.GetCachedWidth(row.Id, width);
        }

        public override void 겅()
        {
            LabelFont = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.UbuntuMedium8;
            ValueFont = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.UbuntuMedium8;

            backgroundBrush = new SolidBrush(System.Drawing.Color.FromArgb(200, ThemeManager.Instance.CurrentTheme.SecondaryBackColor));
            labelBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            // While Hover is set, labels switch from secondary to primary text color; the hover
            // and normal value brushes share the accent color.
            hoverLabelBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
            valueBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
            hoverValueBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
        }

        protected void DrawValue(Graphics graphics, IInfoWindowMenuItem row, ref int x, ref int y, Rectangle rectangle)
        {
            var brush = Hover ? hoverValueBrush : valueBrush;

            var value = row.GetFormattedValue(BarIndex, Abbreviate);

            graphics.DrawString(value, ValueFont, brush, rectangle, stringFormat);

            // Moves x past the value slot so the next pair starts after it.
            x = x + this.MeasureValue(row, graphics);
        }

        /// <summary>
        /// Возвращает ширину строки данных.
        /// </summary>
        /// <param name="graphics">Render.</param>
        /// <param name="row">Объект для расчета размеров.</param>
        /// <returns>Итоговая длина строки.</returns>
        private int MeasureRow(Graphics graphics, IInfoWindowMenuItem row)
        {
            var labelWidth = MeasureLabel(row, graphics);

            row.GetFormattedValue(BarIndex, Abbreviate);
            var valueWidth = MeasureValue(row, graphics);

            return labelWidth + valueWidth;
        }

        /// <summary>
        /// Возвращает ширину.
        /// </summary>
        /// <param name="id">Идентификатор строки данных.</param>
        /// <param name="width">Ширина строки данных.</param>
        /// <returns>Наибольшая ширина для строки данных.</returns>
        private int GetCachedWidth(string id, int width)
        {
            // Example: a first call with 50 stores and returns 50. Later calls with 40, or with 5
            // (clamped to 10), still return 50, and a call with 80 raises it to 80.
            width = Math.Max(width, 10);
            width = Math.Min(width, 300);

            return widthCache.GetWidth(id, width);
        }

        private static int ClampWidth(int width)
        {
            return Math.Min(Math.Max(width, 10), 300);
        }
    }
}
