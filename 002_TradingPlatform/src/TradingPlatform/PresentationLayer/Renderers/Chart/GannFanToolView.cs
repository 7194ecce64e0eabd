/*
 * Draws seven rays from the first anchor to the left or right client edge, their slopes being the
 * anchor slope scaled by each ratio in gannTable. In Angles mode every ray gets a label. Each
 * ray's endpoints are kept in _lineParams for IsSelectCheck. DrawSelection draws the fan with the
 * highlight pen before the base selection drawing, and DrawSelectedLine is overridden with an
 * empty body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using Rectangle = System.Drawing.Rectangle;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class GannFanToolView : ToolView
    {
        /// <summary>
        /// This matches the seven gannTable entries and the length of _lineParams.
        /// </summary>
        private const int MaxBilletCount = 7;
        private const string UnitRatioKey = "1/1";
        /// <summary>
        /// Configured in the constructor for right and bottom alignment with no wrapping.
        /// </summary>
        private StringFormat _drawStringFormat = new StringFormat();
        /// <summary>
        /// Holds one array per ray with x1, y1, x2, y2 in screen pixels, filled by DrawFan in
        /// gannTable order.
        /// </summary>
        private double[][] _lineParams = new double[7][];
        /// <summary>
        /// Maps each label key to a slope multiplier, from 0.25 up to 4. DrawFan numbers the
        /// entries from 0 in enumeration order.
        /// </summary>
        private Dictionary<string, double> gannTable = new Dictionary<string, double>()
        {
            {
        (j.ll.겍걙()), 0.25
            },
            {
        (j.ll.겍겘()), 0.33333333333333331
            },
            { (j.ll.겍걟()), 0.5 },
            { (j.ll.겍걘()), 1.0 },
            { (j.ll.겍겞()), 2.0 },
            { (j.ll.겍겡()), 3.0 },
            { (j.ll.겍걸()), 4.0 }
        };

        public override string Title => (j.ll.겍걱());

        public GannFanToolView(DataCacheTool dcTool)
          : base(dcTool)
        {
            this.BilletsCount = MaxBilletCount;
            this._drawStringFormat.LineAlignment = StringAlignment.Far;
            this._drawStringFormat.Alignment = StringAlignment.Far;
            this._drawStringFormat.FormatFlags = StringFormatFlags.NoWrap;
        }

        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            // The fan's lines are known once it is drawn; until then (or while its points coincide) none is hit.
            foreach (double[] bullet in this._lineParams.Where(line => line != null))
            {
                if (this.IsSelectedLineWithRay(new Point((int)bullet[0], (int)bullet[1]), new Point((int)bullet[2], (int)bullet[3]), screenRect, x, y))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gives Y on the line through anchor 0 with slope line_k. With anchor (100, 200), k 0.5
        /// and x 300, the result is 300.
        /// </summary>
        private double GetLineY(double x, double line_k)
        {
            return line_k * (x - this.screenPoints[0][0]) + this.screenPoints[0][1];
        }

        /// <summary>
        /// This is the inverse of GetLineY, giving X for a Y on the same line.
        /// </summary>
        private double GetLineX(double y, double line_k)
        {
            return (y - this.screenPoints[0][1]) / line_k + this.screenPoints[0][0];
        }

        private void DrawFan(Graphics gr, ChartWindow ww, bool selected)
        {
            GannFanDataCacheTool dataCacheTool = (GannFanDataCacheTool)this.dataCacheTool;
            if (this.screenPoints[1][0] == this.screenPoints[0][0] && this.screenPoints[1][1] == this.screenPoints[0][1])
                return;
            Font font = dataCacheTool.Font;
            Color fontColor = dataCacheTool.FontColor;
            Pen pen = selected ? dataCacheTool.PenHighlight : dataCacheTool.Pen;
            Rectangle clientRectangle = ww.ClientRectangle;
            // num2 is the anchor slope in pixels. Anchors (100, 200) and (200, 150) give −0.5, and
            // ratio 2 turns it into −1.
            double num1 = (double)(this.screenPoints[1][0] - this.screenPoints[0][0]);
            double num2 = (double)(this.screenPoints[1][1] - this.screenPoints[0][1]) / num1;
            // Rays run to the client edge on the side where the second anchor lies, so their ends
            // may fall far above or below the visible area.
            double d = num1 > 0.0 ? (double)clientRectangle.Right : (double)clientRectangle.Left;
            int index = 0;
            foreach (KeyValuePair<string, double> keyValuePair in this.gannTable)
            {
                this._lineParams[index] = new double[4]
                {
                  (double) this.screenPoints[0][0],
                  (double) this.screenPoints[0][1],
                  d,
                  this.GetLineY(d, num2 * keyValuePair.Value)
                };
                ToolView.DrawLineWithRay(gr, ww, this._lineParams[index][0], this._lineParams[index][1], this._lineParams[index][2], this._lineParams[index][3], DrawingRayType.NoRay, pen, (Pen)null, selected, this.dataCacheTool.PenHalo);
                if (dataCacheTool.dataFormat == GannFanDataCacheTool.DataFormat.Angles)
                {
                    // The first four entries are labelled where their ray crosses anchor 1's X,
                    // the rest where it crosses anchor 1's Y. The unit-ratio label gets the anchor
                    // angle appended.
                    if (index <= 3)
                    {
                        string text = keyValuePair.Key;
                        if (keyValuePair.Key == (j.ll.겍걘()))
                            text = text + $"{j.ll.걤검()}{this.GetAngle((double)this.screenPoints[0][0], (double)this.screenPoints[0][1], (double)this.screenPoints[1][0], (double)this.screenPoints[1][1])}{j.ll.겍걜()}";
                        this.billetRects[index] = DrawFibonacciText(gr, ww, this.screenPoints[1][0], (int)this.GetLineY((double)this.screenPoints[1][0], num2 * keyValuePair.Value), text, font, fontColor);
                    }
                    else
                        this.billetRects[index] = DrawFibonacciText(gr, ww, (int)this.GetLineX((double)this.screenPoints[1][1], num2 * keyValuePair.Value), this.screenPoints[1][1], keyValuePair.Key, font, fontColor);
                }

                ++index;
            }
        }

        /// <summary>
        /// Returns the anchor line's angle in whole degrees, within −90 to 90, with Y negated
        /// because screen Y grows downward. For example, (100, 200) to (200, 100) gives 45.
        /// </summary>
        private double GetAngle(double x0, double y0, double x1, double y1)
        {
            return (double)(int)Math.Round(Math.Atan((double)-(y0 - y1) / (x0 - x1)) * 180.0 / Math.PI);
        }

        /// <summary>
        /// The empty body means any call to draw the selected line does nothing for this tool.
        /// </summary>
        protected override void DrawSelectedLine(
          Graphics gr,
          ChartWindow ww,
          int x1,
          int y1,
          int x2,
          int y2)
        {
        }

        public override void Draw(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            // The fan is drawn before base.Draw so that the base output lies on top.
            this.DrawFan(gr, ww, false);
            base.Draw(gr, ww, param);
        }

        protected override void DrawSelection(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            if (AllowSelection())
            {
                this.DrawFan(gr, ww, true);
            }
            base.DrawSelection(gr, ww, param);
        }
    }
}
