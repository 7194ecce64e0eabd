/*
 * Renders a vertical line drawing tool anchored at one time point. It draws a line across the full
 * clip height, a rotated date label (billet) beside the line, and hit tests against the line. The
 * label text comes from the bar under the tool's stored time, converted to the chart's time zone
 * and formatted by the chart's aggregation. The selection highlight spans the whole window height
 * instead of running between the anchor points.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class VerticalLineToolView : ToolView
    {
        public override string Title { get { return Resources.VerticalLine; } }

        public VerticalLineToolView(DataCacheTool tool) : base(tool)
        {
            // The view has one billet: the date label that Draw stores at billetRects[0].
            BilletsCount = 1;
        }

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // Measures the squared distance from the click to a vertical segment at the anchor's
            // screen X, running from 0 to the rectangle height, and accepts distances within
            // HitTestSize. The anchor's Y plays no part.
            return ChartMath.CalcDistanceSqrFromPointToLine(
                new int[] { screenPoints[0][0], 0 },
                new int[] { screenPoints[0][0], screenRect.Height },
                x, y) <= dataCacheTool.HitTestSize;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            try
            {
                // when screen point X is too huge, pen.draw method to be failed.
                if (screenPoints[0][0] >= 999999999.9999999 || screenPoints[0][1] >= 999999999.9999999 || screenPoints[0][0] <= -999999999.9999999 || screenPoints[0][1] <= -999999999.9999999)
                    return;

                // The line spans the clip bounds, so it covers the whole drawing area whatever the
                // anchor's Y is.
                gr.DrawLine(dataCacheTool.Pen, screenPoints[0][0], gr.ClipBounds.Top, screenPoints[0][0], gr.ClipBounds.Bottom);

                // Without parameters there is no chart to read the time from, so only the bare
                // line is drawn and base drawing is skipped.
                if (param == null)
                    return;

                // date billet
                double currentBarIndex = ww.PointsConverter.GetBarIndex(dataCacheTool.Points[0][0]);
                long currentTime = 0;
                long currentIndex = 0;
                // The bar index is truncated to int, and GetTime writes the bar's time through the
                // ref argument, which starts at 0.
                param.EvnorixChart.MainCashItemSeries.GetTime((int)currentBarIndex, ref currentTime, ref currentIndex);
                DateTime currentTimeDt = BusinessLayer.Core.Instance.TimeUtils.ConvertFromUTCToTimeZone(new DateTime(currentTime, DateTimeKind.Utc), param.EvnorixChart.CurrentTimeZone);

                // A time of 0 converts to year 1, so a time that was not found shows as a dash.
                string s = ((currentTimeDt.Year > 1) ? param.EvnorixChart.Model.Aggregation.FormatTime(currentTimeDt) : "-");

                var size = gr.MeasureString(s, dataCacheTool.Font);
                var pt = new Point();
                pt.Y = (int)gr.ClipBounds.Top;

                VerticalLineDataCacheTool tool = ((VerticalLineDataCacheTool)dataCacheTool);
                VerticalLineToolBilletLocation location = tool.VerticalBilletLocaliton;

                // Set up default angle (90)
                int angle = 90;

                // The label is rotated, so its measured width runs along the line. BottomRight and
                // TopLeft therefore shift the start by the width plus 6 pixels, while BottomLeft
                // and TopRight start at the clip edge.
                if (location == VerticalLineToolBilletLocation.BottomRight)
                {
                    pt.Y = (int)(gr.ClipBounds.Bottom - size.Width - 6);
                }
                else if (location == VerticalLineToolBilletLocation.BottomLeft)
                {
                    pt.Y = (int)(gr.ClipBounds.Bottom);
                }
                else if (location == VerticalLineToolBilletLocation.TopLeft)
                {
                    pt.Y = pt.Y + (int)(size.Width) + 6;
                }

                if (location == VerticalLineToolBilletLocation.BottomRight || location == VerticalLineToolBilletLocation.TopRight)
                {
                    // A right-side label sits 6 pixels plus the text height to the right of the
                    // line. A left-side label mirrors that and uses the opposite rotation of 270
                    // degrees.
                    pt.X = screenPoints[0][0] + 6 + (int)size.Height;
                }
                else
                {
                    pt.X = screenPoints[0][0] - 6 - (int)size.Height;
                    angle = 270;
                }

                // draw BilletWithText along vertical line
                billetRects[0] = DrawBilletWithText(gr, s, dataCacheTool.Font, pt, angle, pt);

                // Base drawing runs after the label, so whatever it draws lies above the label.
                base.Draw(gr, ww, param);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The override is empty, so no marker is drawn at the anchor point.
        /// </summary>
        protected override void DrawPoint(Graphics gr, ChartWindow ww, int x, int y, bool highlight = false)
        {
        }

        protected override void DrawSelectedLine(Graphics gr, ChartWindow ww, int x1, int y1, int x2, int y2)
        {
            var clientRect = ww.ClientRectangle;
            // The selection highlight ignores the given Y values and spans the client rectangle
            // from top to bottom.
            base.DrawSelectedLine(gr, ww, x1, clientRect.Top, x2, clientRect.Bottom);
        }
    }
}
