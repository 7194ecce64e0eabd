/*
 * Draws a shaded, dash-bordered vertical band over each on-screen bar whose history item is a DOM
 * surface item flagged as a gap, and labels it with either an open-gap text or a gap-duration
 * text. Draw walks the screen data from newest to oldest, starting one bar width in from the right
 * edge of the client rectangle and stepping left one bar width per entry. The pen and brushes come
 * from ThemeChanged, and the two labels come from Localize. Draw clips to the window and always
 * restores the previous clip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart.OrderFlow
{
    public class DOMSurfaceGapsRenderer : ChartBaseRenderer
    {
        /// <summary>
        /// Vertical text direction makes the label run down the narrow band; centering on both axes
        /// puts it in the middle of the band.
        /// </summary>
        private StringFormat stringFormat;
        private string gapDurationText;
        private string openGapText;
        private Font font;
        private Pen borderPen;
        private SolidBrush backBrush;
        private SolidBrush textBrush;

        public DOMSurfaceGapsRenderer()
        {
            this.stringFormat = new StringFormat();
            this.stringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
            this.stringFormat.LineAlignment = StringAlignment.Center;
            this.stringFormat.Alignment = StringAlignment.Center;

            this.font = new Font(j.ll.걞(), 8.0f);
            // Called here so the pen and brushes exist before the first Draw; the label texts stay
            // null until Localize runs.
            ThemeChanged(true);
        }

        public override void Draw(Graphics gr, ChartWindow window, ChartWindowsContainerBase windowsContainer, object advParams = null)
        {
            ChartRendererDrawingAdvancedParams algoParams = advParams as ChartRendererDrawingAdvancedParams;
            // Returns before the clip is changed, so nothing needs restoring on this path.
            if (algoParams == null || algoParams.EvnorixChart == null || algoParams.EvnorixChart.MainCashItemSeries == null || algoParams.EvnorixChart.MainCashItemSeries.ChartScreenData == null)
                return;

            // Restored in the finally block, so later renderers are not limited to this window
            // even when drawing throws.
            RectangleF oldBound = gr.ClipBounds;

            try
            {
                ChartCashItemSeries series = algoParams.EvnorixChart.MainCashItemSeries;
                List<ChartCashItemSeriesCacheScreenData> data = series.ChartScreenData;

                Rectangle rect = window.ClientRectangle;

                gr.SetClip(rect);

                // The fractional part is dropped; an XScale of 6.7 gives 6-pixel steps.
                int barWidth = (int)window.XScale;
                // Left edge of the newest bar; with Right 800 and barWidth 6 the last entry sits
                // at 794 and the one before at 788. Both loop paths subtract barWidth, so each x
                // position stays in step with its index.
                double posX = rect.Right - barWidth;
                for (int i = data.Count - 1; i >= 0; i--)
                {
                    DomSurfaceHistoryItem item = data[i].HistoryItem as DomSurfaceHistoryItem;
                    if (item == null || !item.Gap)
                    {
                        posX -= barWidth;
                        continue;
                    }

                    int width = 18;
                    // The band is at least 18 pixels wide and grows leftward from the bar's right
                    // edge; with barWidth 6 and posX 794 its left edge is 794 + 6 - 18 = 782.
                    width = Math.Max(width, barWidth);
                    Rectangle gapRect = new Rectangle((int)(posX + barWidth - width), rect.Top, width, rect.Bottom);
                    gr.FillRectangle(this.backBrush, gapRect);
                    gr.DrawLine(this.borderPen, gapRect.Left, gapRect.Top, gapRect.Left, gapRect.Bottom);
                    gr.DrawLine(this.borderPen, gapRect.Right, gapRect.Top, gapRect.Right, gapRect.Bottom);
                    string durationText;
                    // The gap is still open when the next screen slot exists but has no history
                    // item, or when this item is the same object as the newest item in the series'
                    // history.
                    if ((i + 1 < data.Count && data[i + 1].HistoryItem == null) || (series.CashItem.historicalData.Count > 0 && (DomSurfaceHistoryItem)series.CashItem.historicalData[0, TradingPlatform.BusinessLayer.SeekOriginHistory.End] == item))
                    {
                        durationText = this.openGapText;
                    }
                    else if (i + 1 < data.Count)
                    {
                        // The next bar is on screen, so the duration is the time to it.
                        durationText = this.gapDurationText + j.ll.걪() + ChartUtils.ToTimeSpanString(TimeSpan.FromTicks(data[i + 1].Time - data[i].Time), TimeSpanFormat.All);
                    }
                    else
                    {
                        // The next bar is not on screen, so only the label is drawn.
                        durationText = this.gapDurationText;
                    }
                    // Drawn inside the band with the vertical, centered format set up in the
                    // constructor.
                    gr.DrawString(durationText, this.font, this.textBrush, gapRect, this.stringFormat);

                    posX -= barWidth;
                }
            }
            catch { }
            finally
            {
                gr.SetClip(oldBound);
            }
        }

        /// <summary>
        /// Sets both labels; the duration label is later joined with the formatted time span.
        /// </summary>
        public override void Localize()
        {
            base.Localize();

            this.gapDurationText = loc._(j.ll.겨걫(), null, j.ll.겨겦());
            this.openGapText = loc._(j.ll.겨걁(), null, j.ll.겨겦());
        }

        public override void ThemeChanged(bool applyToTable)
        {
            base.ThemeChanged(applyToTable);

            // The border uses the theme warning color at alpha 127 of 255 with a dashed style. The
            // text uses the same color at full opacity.
            this.borderPen = new Pen(Color.FromArgb(127, ThemeManager.Instance.CurrentTheme.WarningColor), 1);
            this.borderPen.DashStyle = DashStyle.Dash;
            this.backBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.SecondaryBackColor);
            this.textBrush = new SolidBrush(ThemeManager.Instance.CurrentTheme.WarningColor);
        }
    }
}
