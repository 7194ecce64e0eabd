/*
 * Draws a crosshair tooltip for a cumulative chart: it marks the hovered bar's value with a dot
 * and shows a rounded plate with the bar label, the value, and either a P/L figure or a list of
 * tickers. In Mode None it draws nothing, in Usual it defers to the base crosshair, and in
 * Advanced it draws the plate; a middle click cycles between these modes. The series is read by
 * column: 1 is the value, 2 the P/L, 3 the bar label and 4 semicolon-separated tickers. Brushes
 * are created in the constructor and recolored by ThemeChanged.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.BusinessLayer.Native;
    using TradingPlatform.PresentationLayer.Plugins;

    public class EvnorixDiagramCumulativePLCrossHairRenderer : EvnorixDiagramCrossHairRenderer
    {
        private StringFormat regularFormat;
        private StringFormat rightAlignFormat;
        private StringFormat centerAlignFormat;
        private Font boldFont;
        private SolidBrush seriesValueColorBrushText;
        private SolidBrush seriesValueColorBrushTextPlusValues;
        private SolidBrush seriesValueColorBrushTextMinusValues;
        private SolidBrush textBrush;
        private SolidBrush textPlateBrush;
        private Pen borderPen;
        private Pen dotsPen;
        private SolidBrush dotColorBrush;
        private SolidBrush dotPlateColorBrush;

        /// <summary>
        /// Caption printed before the value on the plate. Its measured width also shifts the value
        /// and P/L columns and widens the plate.
        /// </summary>
        public string LabelText = loc._("Baseline");
        /// <summary>
        /// When false, no dot or plate is drawn for bar index 0.
        /// </summary>
        public bool ShowPlateOnZeroBarIndex = false;
        /// <summary>
        /// When true, the plate is also hidden when the cursor is below both the value point and
        /// the zero line; see the filter in Draw.
        /// </summary>
        public bool UseLessThenZeroInFilter = true;

        public CrossHairMode Mode = CrossHairMode.Advanced;

        public EvnorixDiagramCumulativePLCrossHairRenderer(ICrosshairable chart) : base(chart)
        {
            // All three formats align text to the near edge horizontally. They differ only in
            // vertical alignment: top, center and bottom.
            regularFormat = new StringFormat();
            regularFormat.Alignment = StringAlignment.Near;
            regularFormat.LineAlignment = StringAlignment.Near;

            rightAlignFormat = new StringFormat();
            rightAlignFormat.Alignment = StringAlignment.Near;
            rightAlignFormat.LineAlignment = StringAlignment.Center;

            centerAlignFormat = new StringFormat();
            centerAlignFormat.Alignment = StringAlignment.Near;
            centerAlignFormat.LineAlignment = StringAlignment.Far;

            // These colors hold only until ThemeChanged runs, because it overwrites them in place.
            seriesValueColorBrushText = new SolidBrush(Color.White);
            seriesValueColorBrushTextPlusValues = new SolidBrush(Color.White);
            seriesValueColorBrushTextMinusValues = new SolidBrush(Color.Red);

            textBrush = new SolidBrush(Color.White);
            textPlateBrush = new SolidBrush(Color.DarkGray);
            borderPen = new Pen(Color.Red, 1);
            dotsPen = new Pen(Color.White);
            dotsPen.DashStyle = DashStyle.Dot;
            dotColorBrush = new SolidBrush(Color.Red);
            dotPlateColorBrush = new SolidBrush(Color.FromArgb(60, Color.White));
        }

        /// <summary>
        /// Columns 0, 3 and 4 go through the legend's Formatter when the series is an IChartLegend
        /// that has one. Everything else uses the precision format strings, column 0 the X format
        /// and the rest the Y format. As a result the value column 1 always uses
        /// yPrecisionStringFormat.
        /// </summary>
        protected string FormatNumber(int index, double value)
        {
            IChartLegend legend = this.Series as IChartLegend;
            if (legend != null && legend.Formatter != null && (index == 0 || index == 3 || index == 4))
            {
                return legend.Formatter.FormatValue(index, value);
            }

            return value.ToString(index == 0 ? this.xPrecisionStringFormat : this.yPrecisionStringFormat);
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            if (Mode == CrossHairMode.None)
            {
                return;
            }

            if (Mode == CrossHairMode.Usual)
            {
                base.Draw(gr, window, windowsContainer, advParams);
                return;
            }

            if (window == null || !this.Visible)
            {
                return;
            }

            IChartLegendSeries legendSeries = this.Series as IChartLegendSeries;
            if (legendSeries == null || legendSeries.Count == 0 || window.XScale == 0 || window.YScale == 0)
            {
                return;
            }

            ChartRendererDrawingAdvancedParams p = (ChartRendererDrawingAdvancedParams)advParams;
            Rectangle windowRectangle = window.ClientRectangle;
            double offsetX = 0;
            // With this points converter the cursor is shifted right by (im - i1) bars times
            // XScale, never by a negative amount; e.g. im 50, i1 40 and XScale 6 add 60 px before
            // the bar is looked up.
            if (window.PointsConverter is PointsCoverterI1IsRight)
            {
                offsetX = (window.im - window.i1) * window.XScale;
                if (offsetX < 0)
                {
                    offsetX = 0;
                }
            }

            int cursorX = p.CursorPosition.X + (int)offsetX;
            int cursorY = p.CursorPosition.Y;

            if (!windowRectangle.Contains(cursorX, cursorY))
            {
                return;
            }

            Rectangle zoneRectangle = windowRectangle;
            // The clip extends 12 px past the right side of the window area.
            zoneRectangle.Width += 12;
            gr.SetClip(zoneRectangle);

            double dataX = window.PointsConverter.GetDataX(cursorX);
            // The cursor's data X becomes the nearest bar by rounding; a negative index means the
            // cursor is before the first bar, and nothing is drawn.
            int barIndex = (int)System.Math.Round(window.PointsConverter.GetBarIndex(dataX));

            if (barIndex < 0)
            {
                return;
            }

            double seriesValue = this.Series.GetValue(barIndex, 1);
            double plValue = this.Series.GetValue(barIndex, 2);
            int screenY = (int)window.PointsConverter.GetScreenY(seriesValue);
            int screenX = (int)window.PointsConverter.GetScreenX(barIndex);
            // This is the screen Y of value 0, the baseline that bounds the bar on the other side
            // from the value point.
            int baseLineY = (int)window.PointsConverter.GetScreenY(0);

            // Screen Y grows downward, so the first test hides the plate when the cursor is above
            // both the value point and the baseline, and the second, when enabled, hides it when
            // the cursor is below both. The plate therefore shows only while the cursor is
            // vertically between the value and zero; e.g. a value at Y 80 and a baseline at Y 200
            // accept cursor Y from 80 to 200.
            if ((cursorY < screenY && cursorY < baseLineY) || (this.UseLessThenZeroInFilter && cursorY > screenY && cursorY > baseLineY))
            {
                return; // bar high < cursor level
            }

            string strBarIndex = this.FormatNumber(3, this.Series.GetValue(barIndex, 3));
            string strValue = this.FormatNumber(1, seriesValue);
            // The P/L is shown raw with a pips suffix, without going through FormatNumber.
            string strPL = plValue.ToString() + " pips";

            float baseStringWidth = gr.MeasureString(LabelText, this.boldFont).Width;
            string[] tickers = new string[0];
            // Tickers exist only when the series has more than four columns; formatted column 4 is
            // split at each ';'.
            if (this.Series.Length > 4)
            {
                string tickersString = this.FormatNumber(4, this.Series.GetValue(barIndex, 4));
                if (!string.IsNullOrEmpty(tickersString))
                {
                    tickers = tickersString.Split(';');
                }
            }

            // The width is the widest of three texts, plus 11 of padding: value text plus caption
            // plus 15, P/L text plus caption plus 15 (only for a positive P/L), and the bar label.
            int plateWidth = (int)System.Math.Max(
                System.Math.Max(
                gr.MeasureString(strValue, this.boldFont).Width + baseStringWidth + 15,
                plValue > 0 ? gr.MeasureString(strPL, this.boldFont).Width + baseStringWidth + 15 : 0
                ), gr.MeasureString(strBarIndex, this.boldFont).Width
                ) + 11;

            // Each of the first five tickers can widen the plate to its text width plus 26, which
            // is 15 for its bullet indent plus the 11 padding.
            for (int i = 0; i < tickers.Length && i < 5; i++)
            {
                plateWidth = (int)System.Math.Max(plateWidth, gr.MeasureString(tickers[i], this.boldFont).Width + 15 + 11);
            }

            // The base height is 42 for the layout with a P/L row and 31 otherwise. Tickers add 12
            // for the separator, 13 for each shown ticker up to five, and 13 for an ellipsis row;
            // e.g. seven tickers give 31 + 12 + 65 + 13 = 121.
            int plateHeight = (plValue > 0 && tickers.Length == 0) ? 42 : 31;
            if (tickers.Length != 0)
            {
                plateHeight = plateHeight + 12;
                for (int i = 0; i < tickers.Length && i < 5; i++)
                {
                    plateHeight = plateHeight + 13;
                }

                if (tickers.Length > 5)
                {
                    plateHeight = plateHeight + 13;
                }
            }

            // Before clamping, the plate is centered on the bar and sits 9 px above the value
            // point.
            Rectangle plateRectangle = new Rectangle(screenX - (plateWidth / 2), screenY - plateHeight - 9, plateWidth, plateHeight);

            if (!this.ShowPlateOnZeroBarIndex && barIndex == 0)
            {
                return;
            }

            SmoothingMode oldMode = gr.SmoothingMode;
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            // A translucent 20 px halo and a 6 px dot, both centered on the value point.
            RectangleF dotRectangle = new RectangleF(screenX - 10, screenY - 10, 20, 20);
            gr.FillEllipse(this.dotPlateColorBrush, dotRectangle);
            dotRectangle = new RectangleF(screenX - 3, screenY - 3, 6, 6);
            gr.FillEllipse(this.dotColorBrush, dotRectangle);
            int plateRadius = 4;

            GraphicsPath borderPath = new GraphicsPath();
            // Records which window edge the plate was pushed from; this decides where the pointer
            // and the corner arcs go.
            OfsetDirection offsetDirection = OfsetDirection.None;

            // Horizontally, the plate slides back inside the window. Vertically, it is pinned to
            // the bottom, or, when it would leave the top, moved below the point by twice the
            // corner radius. The vertical case overwrites the horizontal direction.
            if (!windowRectangle.Contains(plateRectangle))
            {
                if (plateRectangle.Right > windowRectangle.Right)
                {
                    plateRectangle.X = windowRectangle.Right - plateRectangle.Width;
                    offsetDirection = OfsetDirection.Right;
                }
                else if (plateRectangle.Left < windowRectangle.Left)
                {
                    plateRectangle.X = windowRectangle.Left;
                    offsetDirection = OfsetDirection.Left;
                }

                if (plateRectangle.Bottom > windowRectangle.Bottom)
                {
                    plateRectangle.Y = windowRectangle.Bottom - plateRectangle.Height;
                    offsetDirection = OfsetDirection.Botom;
                }
                else if (plateRectangle.Y < windowRectangle.Top)
                {
                    plateRectangle.Y = screenY + 2 * plateRadius;
                    offsetDirection = OfsetDirection.Top;
                }
            }

            // dotRectangle now holds the 6 px dot, so arrowPos equals screenX, the X of the
            // pointer tip.
            int arrowPos = (int)dotRectangle.Left + 3;
            // Unless the plate was moved below the point, the pointer is a triangle under the
            // plate. Its base is up to 8 px wide, clipped to the plate's sides, and its tip sits
            // plateRadius below the plate at arrowPos.
            if (offsetDirection != OfsetDirection.Top)
            {
                int left = (arrowPos - 4 > plateRectangle.Left) ? arrowPos - 4 : plateRectangle.Left;
                int right = (arrowPos + 4 < plateRectangle.Right) ? arrowPos + 4 : plateRectangle.Right;

                borderPath.AddLine(right, plateRectangle.Bottom, arrowPos, plateRectangle.Bottom + plateRadius);
                borderPath.AddLine(arrowPos, plateRectangle.Bottom + plateRadius, left, plateRectangle.Bottom);
            }

            // Corners are added clockwise from bottom-left, and GraphicsPath joins each arc to the
            // previous segment with a straight line. A corner is dropped only when its condition
            // fails; e.g. the bottom-left arc is dropped when the plate was pushed to the left
            // edge and arrowPos - 4 is not right of the window's left side.
            if (arrowPos - 4 > windowRectangle.Left || offsetDirection != OfsetDirection.Left)
            {
                borderPath.AddArc(plateRectangle.X, plateRectangle.Bottom - plateRadius, plateRadius, plateRadius, 90, 100);
            }

            if (arrowPos - 4 > plateRectangle.Left || offsetDirection != OfsetDirection.Top)
            {
                borderPath.AddArc(plateRectangle.X, plateRectangle.Y, plateRadius, plateRadius, 180, 100);
            }

            // When the plate was moved below the point, the pointer sits on the plate's top edge
            // and points up to the dot, with its base clamped to the window sides.
            if (offsetDirection == OfsetDirection.Top)
            {
                int rightPoint = (arrowPos + 4 > windowRectangle.Right) ? windowRectangle.Right : arrowPos + 4;
                int leftPoint = (arrowPos - 4 > windowRectangle.Left) ? arrowPos - 4 : windowRectangle.Left;

                borderPath.AddLine(leftPoint, plateRectangle.Top, arrowPos, plateRectangle.Top - plateRadius);
                borderPath.AddLine(arrowPos, plateRectangle.Top - plateRadius, rightPoint, plateRectangle.Top);
            }

            if (arrowPos + 4 < windowRectangle.Right || offsetDirection != OfsetDirection.Top)
            {
                borderPath.AddArc(plateRectangle.Right - plateRadius, plateRectangle.Y, plateRadius, plateRadius, 270, 100);
            }

            if (arrowPos + 4 < windowRectangle.Right || offsetDirection != OfsetDirection.Right)
            {
                borderPath.AddArc(plateRectangle.Right - plateRadius, plateRectangle.Bottom - plateRadius, plateRadius, plateRadius, 0, 100);
            }

            // CloseFigure joins the last arc back to the first segment, completing the outline
            // that is filled and then stroked.
            borderPath.CloseFigure();

            gr.FillPath(this.textPlateBrush, borderPath);
            gr.DrawPath(this.borderPen, borderPath);

            // Text is laid out inside the plate, inset by the corner radius on every side.
            plateRectangle.X += plateRadius;
            plateRectangle.Y += plateRadius;
            plateRectangle.Width -= plateRadius * 2;
            plateRectangle.Height -= plateRadius * 2;

            gr.DrawString(strBarIndex, this.boldFont, this.textBrush, plateRectangle, this.regularFormat);
            // Bullet for the value row; a second bullet follows for the P/L row when that row
            // exists.
            gr.FillEllipse(this.dotColorBrush, new Rectangle(plateRectangle.Left + 5, plateRectangle.Top + this.boldFont.Height + 4, 5, 5));
            if (plValue > 0 && tickers.Length == 0)
            {
                gr.FillEllipse(this.dotColorBrush, new Rectangle(plateRectangle.Left + 5, plateRectangle.Top + 2 * this.boldFont.Height + 1, 5, 5));
            }

            // Moves to the value row: 15 px right past the bullet and 13 px down past the bar
            // label.
            plateRectangle.X += 15;
            plateRectangle.Y += 13;
            gr.DrawString(LabelText, this.boldFont, this.seriesValueColorBrushText, plateRectangle, this.regularFormat);
            // The value starts at the caption width plus 5 and is colored by its sign; the X shift
            // is undone before the next caption is drawn.
            plateRectangle.X += (int)baseStringWidth + 5;
            gr.DrawString(strValue, this.boldFont, seriesValue >= 0 ? this.seriesValueColorBrushTextPlusValues : this.seriesValueColorBrushTextMinusValues, plateRectangle, this.regularFormat);
            plateRectangle.X -= (int)baseStringWidth + 5;
            // The P/L row uses rightAlignFormat, which centers text vertically in the remaining
            // rectangle instead of placing it at the top.
            if (plValue > 0 && tickers.Length == 0)
            {
                gr.DrawString(loc._("P/L"), this.boldFont, this.seriesValueColorBrushText, plateRectangle, this.rightAlignFormat);
            }

            plateRectangle.X += (int)baseStringWidth + 5;
            if (plValue > 0 && tickers.Length == 0)
            {
                gr.DrawString(strPL, this.boldFont, this.textBrush, plateRectangle, this.rightAlignFormat);
            }

            plateRectangle.X -= (int)baseStringWidth + 5;
            // Ticker layout: a dotted separator one font height below the value row, then each
            // ticker 13 px lower than the one before, with its bullet 10 px to its left.
            plateRectangle.Y += 5;
            if (tickers.Length != 0)
            {
                gr.DrawLine(this.dotsPen, new Point(plateRectangle.Left - 15, plateRectangle.Top + this.boldFont.Height), new Point(plateRectangle.Right - 15, plateRectangle.Top + this.boldFont.Height));
            }

            plateRectangle.Y += 5;
            if (tickers.Length != 0)
            {
                for (int i = 0; i < tickers.Length && i < 5; i++)
                {
                    plateRectangle.Y += 13;
                    gr.DrawString(tickers[i], this.boldFont, this.seriesValueColorBrushText, plateRectangle);
                    gr.FillEllipse(this.dotColorBrush, new Rectangle(plateRectangle.Left - 10, plateRectangle.Top + 4, 5, 5));
                }

                // More than five tickers end in an ellipsis row, which matches the extra 13 px
                // added to the height.
                if (tickers.Length > 5)
                {
                    plateRectangle.Y += 13;
                    gr.DrawString("...", this.boldFont, this.seriesValueColorBrushText, plateRectangle);
                }
            }

            gr.SmoothingMode = oldMode;
            gr.ResetClip();
        }

        /// <summary>
        /// boldFont is set only here, so Draw depends on ThemeChanged having run first. The brushes
        /// are recolored in place rather than replaced, and the null checks skip any that do not
        /// exist yet.
        /// </summary>
        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            this.boldFont = Resources.Fonts.Regular1125F;

            if (this.textPlateBrush != null)
                this.textPlateBrush.Color = Color.FromArgb(50, 50, 50);
            if (this.seriesValueColorBrushText != null)
                this.seriesValueColorBrushText.Color = Color.FromArgb(180, 180, 180);
            if (this.seriesValueColorBrushTextPlusValues != null)
                this.seriesValueColorBrushTextPlusValues.Color = Color.FromArgb(25, 150, 250);
            if (this.seriesValueColorBrushTextMinusValues != null)
                this.seriesValueColorBrushTextMinusValues.Color = Color.FromArgb(215, 90, 60);
            if (this.textBrush != null)
                this.textBrush.Color = Color.White;
            if (this.borderPen != null)
                this.borderPen.Color = Color.FromArgb(25, 150, 250);
            if (this.dotColorBrush != null)
                this.dotColorBrush.Color = Color.FromArgb(0, 110, 200);
            if (this.dotsPen != null)
                this.dotsPen.Color = Color.FromArgb(120, 120, 120);
            if (this.dotPlateColorBrush != null)
                this.dotPlateColorBrush.Color = Color.FromArgb(60, Color.White);
        }


        /// <summary>
        /// A middle click cycles from Advanced to None to Usual and back to Advanced, and reports
        /// the event as handled; other buttons return false.
        /// </summary>
        public override bool ProcessMouseDown(ChartMouseNativeEventArgs e)
        {
            if (e.Button == NativeMouseButtons.Middle)
            {
                if (this.Mode == CrossHairMode.Advanced)
                {
                    this.Mode = CrossHairMode.None;
                }
                else if (this.Mode == CrossHairMode.Usual)
                {
                    this.Mode = CrossHairMode.Advanced;
                }
                else
                {
                    this.Mode = CrossHairMode.Usual;
                }
                return true;
            }
            return false;
        }
    }
}
