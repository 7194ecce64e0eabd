/*
 * Draws vertical zone lines at bar offsets 1, 2, 3, 5, 8, 13 … after the bar of the first anchor,
 * continuing while the bar index stays at or below ww.i1. Each drawn line's endpoints are kept in
 * lineCoordinates, which IsSelectCheck hit-tests. The list is rebuilt on every DrawZones call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class FibonacciTimeZoneToolView : ToolView
    {
        /// <summary>
        /// Holds the lines drawn in the last DrawZones call as x1, y1, x2, y2 screen pixels.
        /// </summary>
        private List<int[]> lineCoordinates;

        public override string Title
        {
            get
            {
                return j.ll.겍겴();
            }
        }

        public FibonacciTimeZoneToolView(DataCacheTool dcTool)
          : base(dcTool)
        {
            this.lineCoordinates = new List<int[]>();
        }

        /// <summary>
        /// Only the zone lines count for selection, and the base check is not consulted.
        /// </summary>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            for (int index = 0; index < this.lineCoordinates.Count; ++index)
            {
                int[] numArray = this.lineCoordinates[index];
                double num = ChartMath.CalcDistanceSqrFromPointToLine(new int[2]
                {
          numArray[0],
          numArray[1]
                }, new int[2]
                {
          numArray[2],
          numArray[3]
                }, x, y);
                if (num <= this.dataCacheTool.HitTestSize)
                    return true;
            }

            return false;
        }

        private void DrawZones(Graphics gr, ChartWindow ww, bool selected)
        {
            this.lineCoordinates.Clear();
            _ = ((FibonacciTimeZoneDataCacheTool)this.dataCacheTool).Points;
            Rectangle clientRectangle = ww.ClientRectangle;
            Pen pen = selected ? ((FibonacciTimeZoneDataCacheTool)this.dataCacheTool).PenHighlight : ((FibonacciTimeZoneDataCacheTool)this.dataCacheTool).Pen;
            // The first anchor's time becomes a bar index, rounded to the nearest bar.
            int num1 = (int)Math.Round(ww.PointsConverter.GetBarIndex(this.dataCacheTool.Points[0][0]));
            int num2 = 1;
            int num3 = 1;
            while (num2 + num1 <= ww.i1)
            {
                // A bar maps to a pixel X measured back from the client's right edge. With Right
                // 800, ww.i1 100, bar 95 and XScale 10, this gives 800 − 7·10 = 730.
                int num4 = (int)(clientRectangle.Right - (ww.i1 - (double)(num2 + num1) + 2.0) * ww.XScale);
                if (num4 > clientRectangle.X && num4 < clientRectangle.Right)
                {
                    int num5 = clientRectangle.Y + 2;
                    int num6 = clientRectangle.Bottom - 1;
                    // Lines are skipped when the client area is too short to give a positive
                    // height.
                    if (num6 > num5)
                    {
                        DrawLineWithRay(gr, ww, num4, num5, num4, num6, DrawingRayType.NoRay, pen, null, selected, this.dataCacheTool.PenHalo);
                        this.lineCoordinates.Add(new int[4]
                        {
              num4,
              num5,
              num4,
              num6
                        });
                    }
                }

                // These two lines advance the Fibonacci pair: offsets go 1, 2, 3, 5, 8 while num3
                // trails with the previous value.
                num2 += num3;
                num3 = num2 - num3;
            }
        }

        public override void Draw(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            this.DrawZones(gr, ww, false);
            base.Draw(gr, ww, param);
        }

        /// <summary>
        /// Only the highlighted zones are redrawn here; no anchor handles are drawn for this tool.
        /// </summary>
        protected override void DrawSelection(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            if (this.AllowSelection())
            {
                this.DrawZones(gr, ww, true);
            }
        }
    }
}
