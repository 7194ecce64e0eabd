/*
 * Draws a cursor info panel with a header band for three fixed header rows and a two-column list
 * of label and value rows beneath it. The base pass runs first, and DrawHeader then paints the
 * header on top. Column widths are gathered in CalculateBounds and reused by DrawRow and
 * DrawHeader in the same pass. headerBounds is written only by DrawHeader, so sizing and the row
 * start point read the header height left by the previous draw, which is 0 before the first one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.PresentationLayer.Renderers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걤
{
    internal class InfoGeneratorDefault : 걼.InfoWindowBase
    {
        /// <summary>
        /// Left indent for labels, and also the vertical gap reserved per separated row type in
        /// CalculateRowsHeight.
        /// </summary>
        private const int INDENT = 5;

        /// <summary>
        /// Row types that get a 5 px gap above them in DrawRow, matched by exact runtime type.
        /// </summary>
        private static List<Type> separatedRowTypes = new List<Type>
        {
            typeof(걤걑)
        };

        /// <summary>
        /// Widest label and widest value from the last CalculateBounds pass, each at least 10 px;
        /// together they give the panel width.
        /// </summary>
        private int labelColumnWidth;
        private int valueColumnWidth;

        private Brush headerBackBrush;

        private Brush headerTextBrush;

        /// <summary>
        /// Header band area from the last DrawHeader call; its height feeds the panel height and
        /// the row start point.
        /// </summary>
        private Rectangle headerBounds;

        protected override int LABEL_INDENT
        {
            get { return INDENT; }
        }

        public override void Draw(Graphics graphics, ChartWindow chart, List<IInfoWindowMenuItem> rows)
        {
            base.Draw(graphics, chart, rows);

            // DrawHeader searches the unfiltered list, so header rows are found whether or not
            // they are Visible.
            this.DrawHeader(graphics, rows);
        }

        protected override void DrawBackground(Graphics graphics, ChartWindow chart)
        {
            걼.걼걽.겅(graphics, Bounds, 10, j.ll.걁(), backgroundBrush, System.Drawing.Color.Empty, new Pen(ThemeManager.Instance.CurrentTheme.AccentColor), false, null, null, false, false, 2);
        }

        protected override void CalculateBounds(Graphics graphics, ChartWindow chart, List<IInfoWindowMenuItem> rows)
        {
            // Reset to a 10 px floor before measuring, so the columns shrink back when the longest
            // label or value goes away. Header rows are measured too, because FilterRows keeps
            // them.
            labelColumnWidth = 10;
            valueColumnWidth = 10;

            Rectangle bounds;
            foreach (var dataRow in rows)
            {
                this.MeasureRow(graphics, dataRow);
            }

            // Height is one RowHeight per non-header row plus the separator gap, plus the current
            // header height and a 10 px margin.
            bounds = new Rectangle
            {
                X = Bounds.X,
                Y = Bounds.Y,
                Width = labelColumnWidth + valueColumnWidth,
                Height = this.CalculateRowsHeight(rows) + headerBounds.Height + 10
            };

            // This test and the shift amounts read the current Bounds, not the new rectangle,
            // while the right-edge test reads the new one. Example: client bottom 500 and Bounds
            // at Y 450 with height 80 give bottom 530. The panel then moves to the client's left
            // edge, and to Y 420 if the client is at least 80 tall.
            if (Bounds.Bottom > chart.ClientRectangle.Bottom)
            {
                bounds.X = chart.ClientRectangle.X;

                if (chart.ClientRectangle.Height >= Bounds.Height)
                {
                    bounds.Y = chart.ClientRectangle.Bottom - Bounds.Height;
                }
            }

            if (bounds.Right > chart.ClientRectangle.Right)
            {
                bounds.X = bounds.X - (Bounds.Right - chart.ClientRectangle.Right);
            }

            // These clamps run last, so they override the shifts above and keep the top-left
            // corner inside the chart padding.
            if (bounds.Y < chart.PaddingTop)
            {
                bounds.Y = chart.PaddingTop;
            }
            if (bounds.X < chart.PaddingLeft)
            {
                bounds.X = chart.PaddingLeft;
            }

            Bounds = bounds;
        }

        protected override void DrawRow(Graphics graphics, IInfoWindowMenuItem row, ref int x, ref int y, ChartWindow chart)
        {
            // Header rows stay in the list for sizing and DrawHeader but are not drawn as ordinary
            // rows.
            if (IsHeaderRow(row))
                return;

            // Adds the 5 px gap that CalculateRowsHeight reserves.
            if (IsSeparatedRow(row))
                y = y + 5;

            // The label cell spans the full panel width and is clipped to the chart's right edge.
            // ClipToChart returns Empty when the cell starts at or past that edge, and the row is
            // then skipped.
            Rectangle 
            rectangle = new Rectangle();

            var startX = x;

            rectangle.Y = y;
            rectangle.X = x;
            rectangle.Width = Bounds.Width;
            rectangle.Height = RowHeight;

            rectangle = 걼.InfoWindowBase.ClipToChart(rectangle, chart);

            if (rectangle.IsEmpty)
                return;

            graphics.DrawString(base.GetLabel(row), LabelFont, labelBrush, rectangle, stringFormat);

            // Values line up in one column, labelColumnWidth from the row start.
            x = x + labelColumnWidth;

            rectangle.X = x;
            rectangle.Width = this.MeasureValue(row, graphics);

            rectangle = 걼.InfoWindowBase.ClipToChart(rectangle, chart);

            if (rectangle.IsEmpty)
                return;

            // DrawValue moves y down one row and puts x back at the row start for the next row.
            this.DrawValue(graphics, row, ref x, ref y, startX, rectangle);
        }

        protected override Point GetStartPoint(ChartWindow chart)
        {
            // Rows start 5 px below the header band and 3 px in from the left edge.
            return new Point(Bounds.X + 3, Bounds.Y + headerBounds.Height + 5);
        }

        /// <summary>
        /// Called from the base constructor. It picks the fonts and theme brushes, with the
        /// background at alpha 200 of 255 so the chart shows through.
        /// </summary>
        public override void 겅()
        {
            LabelFont = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.UbuntuBold8;
            ValueFont = TradingPlatform.PresentationLayer.Plugins.Resources.Fonts.UbuntuBold8;

            labelBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryTextColor);
            valueBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.AccentTextColor);
            backgroundBrush = new SolidBrush(System.Drawing.Color.FromArgb(200, ThemeManager.Instance.CurrentTheme.SecondaryBackColor));

            headerBackBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryBackColor);
            headerTextBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.PrimaryTextColor);
        }

        /// <summary>
        /// Возвращает видимые данные и строки заголовка.
        /// </summary>
        /// <param name="rows">Ряд данных.</param>
        /// <returns>Список отображаемых данных.</returns>
        protected override List<IInfoWindowMenuItem> FilterRows(List<IInfoWindowMenuItem> rows)
        {
            return rows.Where((row) =>
            {
                // Header rows pass even when not Visible, so CalculateBounds still measures their
                // widths.
                return row.Visible || InfoGeneratorDefault.IsHeaderRow(row);
            }).ToList();
        }

        /// <summary>
        /// Обновляет ширину колонок по строке данных.
        /// </summary>
        /// <param name="row">Строка с данными.</param>
        private void MeasureRow(Graphics graphics, IInfoWindowMenuItem row)
        {
            int labelWidth = MeasureLabel(row, graphics);
            int valueWidth = this.MeasureValue(row, graphics);

            labelColumnWidth = Math.Max(labelColumnWidth, labelWidth);
            valueColumnWidth = Math.Max(valueColumnWidth, valueWidth);
        }

        private void DrawValue(Graphics graphics, IInfoWindowMenuItem row, ref int x, ref int y, int startX, Rectangle rectangle)
        {
            var value = row.GetFormattedValue(BarIndex, Abbreviate);
            graphics.DrawString(value, ValueFont, valueBrush, rectangle, stringFormat);

            x = x + this.MeasureValue(row, graphics);
            y = y + RowHeight;

            x = startX;
        }

        private void DrawHeader(Graphics graphics, List<IInfoWindowMenuItem> rows)
        {
            // First throws when no row of a type is in the list, so all three header types must be
            // present in rows.
            var firstRow = FindRow(걼.CursorInfoPanelInfoGenerator.FirstHeaderType, rows);
            var secondRow = FindRow(걼.CursorInfoPanelInfoGenerator.SecondHeaderType, rows);
            var thirdRow = FindRow(걼.CursorInfoPanelInfoGenerator.ThirdHeaderType, rows);

            var firstValue = firstRow.GetFormattedValue(BarIndex, Abbreviate);
            var secondValue = secondRow.GetFormattedValue(BarIndex, Abbreviate);
            var thirdValue = thirdRow.GetFormattedValue(BarIndex, Abbreviate);
            var thirdLabel = base.GetLabel(thirdRow);

            // Short mode stacks three lines: first value, second value, then the third label with
            // its value 6 px after the label's measured width. Long mode uses two lines: the third
            // label and its value on the left, and the first and second values in the value
            // column.
            if (ShortMode)
            {
                // Three rows tall plus 5 px, inset 1 px from the panel edges.
                headerBounds = new Rectangle(Bounds.X + 1, Bounds.Y + 1, Bounds.Width - 2, RowHeight * 3 + 5);
                걼.걼걽.겅(graphics, headerBounds, 10, j.ll.걁(), headerBackBrush, System.Drawing.Color.Empty, null, false, null, null, RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.TopRight, new System.Drawing.Point(), 2);

                graphics.DrawString(firstValue, LabelFont, headerTextBrush, Bounds.X + 3, Bounds.Y + 5, stringFormat);
                graphics.DrawString(secondValue, LabelFont, headerTextBrush, Bounds.X + 3, Bounds.Y + 5 + RowHeight - 1, stringFormat);
                graphics.DrawString(thirdLabel, LabelFont, headerTextBrush, Bounds.X + 3, Bounds.Y + 5 + RowHeight * 2 - 1, stringFormat);

                var thirdLabelWidth = (int)graphics.MeasureString(thirdLabel, ValueFont).Width;
                graphics.DrawString(thirdValue, ValueFont, valueBrush, Bounds.X + 3 + thirdLabelWidth + 6, Bounds.Y + 5 + RowHeight * 2 - 1, stringFormat);
            }
            else
            {
                // Two rows tall plus 5 px, inset 1 px from the panel edges.
                headerBounds = new Rectangle(Bounds.X + 1, Bounds.Y + 1, Bounds.Width - 2, RowHeight * 2 + 5);
                걼.걼걽.겅(graphics, headerBounds, 10, j.ll.걁(), headerBackBrush, System.Drawing.Color.Empty, null, false, null, null, RectangleEdgeFilter.TopLeft | RectangleEdgeFilter.TopRight, new System.Drawing.Point(), 2);

                graphics.DrawString(base.GetLabel(thirdRow), LabelFont, headerTextBrush, Bounds.X + LABEL_INDENT - 2, Bounds.Y + 5, stringFormat);
                graphics.DrawString(firstValue, ValueFont, headerTextBrush, Bounds.X + labelColumnWidth + 3, Bounds.Y + 5, stringFormat);
                graphics.DrawString(secondValue, ValueFont, headerTextBrush, Bounds.X + labelColumnWidth + 3, Bounds.Y + 5 + RowHeight, stringFormat);
                graphics.DrawString(thirdValue, ValueFont, valueBrush, Bounds.X + LABEL_INDENT - 2, Bounds.Y + 5 + RowHeight, stringFormat);
            }
        }

        private int CalculateRowsHeight(List<IInfoWindowMenuItem> rows)
        {
            var height = 0;

            // Counts only non-header rows. The separator term adds INDENT per listed type whether
            // or not such a row is present. Example: 6 rows with RowHeight 15 give 90 + 5 = 95.
            foreach (var row in from visibleRow in rows
                                where !IsHeaderRow(visibleRow)
                                select visibleRow)
            {
                height += RowHeight;
            }

            return height + separatedRowTypes.Count() * INDENT;
        }

        private static IInfoWindowMenuItem FindRow(Type type, List<IInfoWindowMenuItem> rows)
        {
            // Matches exact runtime type, so a subclass of a header type is not found.
            return rows.First((row) =>
            {
                return row.GetType() == type;
            });
        }

        private static bool IsHeaderRow(IInfoWindowMenuItem row)
        {
            return row.GetType() == 걼.CursorInfoPanelInfoGenerator.SecondHeaderType || row.GetType() == 걼.CursorInfoPanelInfoGenerator.FirstHeaderType ||
                   row.GetType() == 걼.CursorInfoPanelInfoGenerator.ThirdHeaderType;
        }

        private static bool IsSeparatedRow(IInfoWindowMenuItem row)
        {
            return separatedRowTypes.Contains(row.GetType());
        }
    }
}
