/*
 * Draws a spiral chart tool made of eleven quarter arcs whose radii are 1, 2, 3, 5, 8, 13, 21, 34,
 * 55, 89 and 144 times a unit taken from the distance between the two anchors.
 * CalculateSpiralPoints builds the spiral in screen pixels from screenPoints. CalculateArcPoints
 * samples each arc and converts every sample back to data coordinates, reverting relative or log
 * scaling when a series is supplied. UpdateAdditionalPoints writes those samples into the tool's
 * point array after the two anchors. DrawSpiral renders the inherited lastCurvePoints, and
 * DrawSelection repeats it with the highlight pen and halo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class FibonacciSpiralToolView : CurveToolView
    {
        /// <summary>
        /// Holds the main price series cast to ChartCashItemSeries, or null when the renderer's
        /// series is of another type.
        /// </summary>
        private ChartCashItemSeries series;

        public override string Title
        {
            get
            {
                return j.ll.걥겯();
            }
        }

        public FibonacciSpiralToolView(DataCacheTool dcTool)
          : base(dcTool)
        {
        }

        /// <summary>
        /// The guide line joins anchor 0 to anchor 1 and follows the tool's ray setting.
        /// </summary>
        protected override void DrawGeneralLines(
          Graphics gr,
          TradingPlatform.PresentationLayer.Renderers.Chart.ChartWindow ww)
        {
            this.DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], this.dataCacheTool.RayType);
        }

        /// <summary>
        /// The highlighted spiral appears only when selection is allowed, but the anchor handles
        /// are drawn in every case.
        /// </summary>
        protected override void DrawSelection(
          Graphics gr,
          TradingPlatform.PresentationLayer.Renderers.Chart.ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            if (this.AllowSelection())
            {
                this.DrawSpiral(gr, ww, true);
            }
            this.DrawAllPoints(gr, ww);
        }

        public override void Draw(
          Graphics gr,
          TradingPlatform.PresentationLayer.Renderers.Chart.ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            // The series is cached here for the current main price renderer.
            this.series = param.MainPriceRenderer.Series as ChartCashItemSeries;
            // The spiral is drawn before base.Draw, so anything the base view paints lies on top
            // of it.
            this.DrawSpiral(gr, ww, false);
            base.Draw(gr, ww, param);
        }

        private void DrawSpiral(
          Graphics gr,
          TradingPlatform.PresentationLayer.Renderers.Chart.ChartWindow ww,
          bool selected)
        {
            // The pen is chosen before the null check, so a selected tool with no curve yet simply
            // draws nothing.
            Pen pen = selected ? this.dataCacheTool.PenHighlight : this.dataCacheTool.Pen;
            if (this.lastCurvePoints == null)
            {
                return;
            }

            // This branch recomputes the spiral from the current screen points with no series, so
            // no relative or log revert is applied, and it draws the result straight away.
            if (DebugSettings.Level >= 0)
            {
                List<double[]> list = this.CalculateSpiralPoints(ww, null);
                List<Point> points = new List<Point>();
                for (int i = 0; i < list.Count; ++i)
                {
                    // Each data point is mapped back to pixels and truncated to int, because
                    // Graphics.DrawCurve here takes integer Points.
                    points.Add(new Point((int)ww.PointsConverter.GetScreenX(
                        list[i][0],
                        (PointConverterSettings)null),
                        (int)ww.PointsConverter.GetScreenY(list[i][1])));
                }

                Pen penHighligth = this.dataCacheTool.PenHighlight;
                // Curves of four or fewer points are skipped.
                if (points.Count > 4)
                {
                    if (selected)
                        gr.DrawCurve(this.dataCacheTool.PenHalo, points.ToArray());
                    gr.DrawCurve(pen, points.ToArray());
                }
            }

            PointF[] array = this.lastCurvePoints.ToArray();
            // Only the first stored curve point is range-checked: if either coordinate reaches
            // about ±1e9 pixels, or the curve has fewer than three points, nothing more is drawn.
            if ((double)this.lastCurvePoints[0].X >= 9.999999999999999E+08)
                return;
            if ((double)this.lastCurvePoints[0].Y >= 9.999999999999999E+08)
                return;
            if ((double)this.lastCurvePoints[0].X <= -9.999999999999999E+08)
                return;
            if ((double)this.lastCurvePoints[0].Y <= -9.999999999999999E+08 || array.Length <= 2)
                return;
            // The halo is drawn first so that the normal or highlight pen is painted over it.
            if (selected)
                gr.DrawCurve(this.dataCacheTool.PenHalo, array);
            gr.DrawCurve(pen, array);
        }

        /// <summary>
        /// Refreshes the screen anchors, computes the spiral in data coordinates and stores it in
        /// the point slots after the two anchors. Samples beyond the array's length are dropped,
        /// and slots with no matching sample keep their previous values. A copy is edited and then
        /// assigned back to Points.
        /// </summary>
        internal override void UpdateAdditionalPoints(
          ChartWindow ww,
          int pointNumber,
          ChartCashItemSeries series = null)
        {
            this.UpdateScreenPointsALL(ww, series, true);
            List<double[]> doubleList = this.CalculateSpiralPoints(ww, series);
            double[][] array = this.dataCacheTool.CopyPoints();
            for (int index = 0; index < doubleList.Count && array.Length > 2 + index; ++index)
            {
                array[2 + index] = doubleList[index];
            }

            this.dataCacheTool.Points = array;
            // Screen points are refreshed a second time so that they reflect the spiral points
            // just stored.
            this.UpdateScreenPointsALL(ww, series, false);
        }

        /// <summary>
        /// Returns the spiral as data-coordinate pairs. It is empty when the two anchors share a
        /// screen position.
        /// </summary>
        private List<double[]> CalculateSpiralPoints(
          TradingPlatform.PresentationLayer.Renderers.Chart.ChartWindow ww,
          ChartCashItemSeries series)
        {
            List<double[]> doubleList = new List<double[]>();
            // num1 is the vertical pixel offset between the anchors and num2 the horizontal one;
            // both can be negative.
            double num1 = this.screenPoints[1][1] - this.screenPoints[0][1];
            double num2 = this.screenPoints[1][0] - this.screenPoints[0][0];
            if (num1 == 0.0 && num2 == 0.0)
                return doubleList;
            // The unit radius is the anchor distance divided by 8.412. For example, a 420.6-pixel
            // distance gives a unit of 50.
            double num3 = Math.Sqrt(num2 * num2 + num1 * num1) / 8.412;
            if (num3 == 0.0)
                return doubleList;
            double screenX = this.screenPoints[0][0];
            double screenY = this.screenPoints[0][1];
            // flag is true when anchor 0 lies strictly left of anchor 1. Vertical or leftward
            // anchors take the other branch.
            bool flag = this.screenPoints[0][0] < this.screenPoints[1][0];
            // When num2 is 0, the division yields ±Infinity and Atan returns ±π/2, so vertical
            // anchors still get an angle.
            double d = Math.Atan(num1 / Math.Abs(num2));
            if (!flag)
                d += 1.5707963267948966;
            // num4 and num5 are the unit radius split along the rotation angle. They set the first
            // centre and every later centre shift.
            double num4 = num3 * Math.Sin(d);
            double num5 = num3 * Math.Cos(d);
            double num6 = -2.0 * d;
            double num7 = 0.0;
            // The sweep step's magnitude is the constant divided by AdditionalPointsCount. With
            // 110 points the step is about 0.157 rad, so each π/2 arc yields 10 samples.
            double num8 = -17.27875959474386 / (double)this.dataCacheTool.AdditionalPointsCount - 1E-07;
            double num9 = -1.5707963267948966;
            // For left-to-right anchors the offsets, step and sweep are mirrored, and the start
            // angle becomes 2d + π. The rotation angle is then recomputed from num2/num1, adding π
            // when the second anchor is above.
            if (flag)
            {
                num4 *= -1.0;
                num5 *= -1.0;
                num8 *= -1.0;
                num9 *= -1.0;
                num6 *= -1.0;
                num6 += 2.0 * num9;
                d = Math.Atan(num2 / num1);
                if (num1 < 0.0)
                    d += Math.PI;
            }

            // Each arc spans exactly num9 (±π/2), and the next arc starts at the previous end
            // angle, so the arcs chain without gaps.
            num7 = num6 + num9;
            if (!flag)
            {
                screenX = this.screenPoints[0][0] - num5;
                screenY = this.screenPoints[0][1] + num4;
            }
            else
            {
                screenX = this.screenPoints[0][0] + num4;
                screenY = this.screenPoints[0][1] - num5;
            }

            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, num3, num6, num7, num8, ww, series));
            // After each arc the centre is shifted by the preceding Fibonacci multiple of the unit
            // offsets (1, 1, 2, 3, 5 … 55), rotating through four directions before the next,
            // larger arc.
            if (!flag)
            {
                screenX += num4;
                screenY += num5;
            }
            else
            {
                screenX += num5;
                screenY += num4;
            }

            double num10 = num7;
            double num11 = num10 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 2.0 * num3, num10, num11, num8, ww, series));
            if (!flag)
            {
                screenX += num5;
                screenY -= num4;
            }
            else
            {
                screenX -= num4;
                screenY += num5;
            }

            double num12 = num11;
            double num13 = num12 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 3.0 * num3, num12, num13, num8, ww, series));
            if (!flag)
            {
                screenX -= 2.0 * num4;
                screenY -= 2.0 * num5;
            }
            else
            {
                screenX -= 2.0 * num5;
                screenY -= 2.0 * num4;
            }

            double num14 = num13;
            double num15 = num14 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 5.0 * num3, num14, num15, num8, ww, series));
            if (!flag)
            {
                screenX -= 3.0 * num5;
                screenY += 3.0 * num4;
            }
            else
            {
                screenX += 3.0 * num4;
                screenY -= 3.0 * num5;
            }

            double num16 = num15;
            double num17 = num16 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 8.0 * num3, num16, num17, num8, ww, series));
            if (!flag)
            {
                screenX += 5.0 * num4;
                screenY += 5.0 * num5;
            }
            else
            {
                screenX += 5.0 * num5;
                screenY += 5.0 * num4;
            }

            double num18 = num17;
            double num19 = num18 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 13.0 * num3, num18, num19, num8, ww, series));
            if (!flag)
            {
                screenX += 8.0 * num5;
                screenY -= 8.0 * num4;
            }
            else
            {
                screenX -= 8.0 * num4;
                screenY += 8.0 * num5;
            }

            double num20 = num19;
            double num21 = num20 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 21.0 * num3, num20, num21, num8, ww, series));
            if (!flag)
            {
                screenX -= 13.0 * num4;
                screenY -= 13.0 * num5;
            }
            else
            {
                screenX -= 13.0 * num5;
                screenY -= 13.0 * num4;
            }

            double num22 = num21;
            double num23 = num22 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 34.0 * num3, num22, num23, num8, ww, series));
            if (!flag)
            {
                screenX -= 21.0 * num5;
                screenY += 21.0 * num4;
            }
            else
            {
                screenX += 21.0 * num4;
                screenY -= 21.0 * num5;
            }

            double num24 = num23;
            double num25 = num24 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 55.0 * num3, num24, num25, num8, ww, series));
            if (!flag)
            {
                screenX += 34.0 * num4;
                screenY += 34.0 * num5;
            }
            else
            {
                screenX += 34.0 * num5;
                screenY += 34.0 * num4;
            }

            double num26 = num25;
            double num27 = num26 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 89.0 * num3, num26, num27, num8, ww, series));
            if (!flag)
            {
                screenX += 55.0 * num5;
                screenY -= 55.0 * num4;
            }
            else
            {
                screenX -= 55.0 * num4;
                screenY += 55.0 * num5;
            }

            double num28 = num27;
            double num29 = num28 + num9;
            doubleList.AddRange((IEnumerable<double[]>)this.CalculateArcPoints(screenX, screenY, d, 144.0 * num3, num28, num29, num8, ww, series));
            return doubleList;
        }

        /// <summary>
        /// Samples one circular arc of radius value around (x0, y0), rotated by angle, from angle_1
        /// toward angle_2. angle_2 itself is excluded. Each sample is converted to data
        /// coordinates.
        /// </summary>
        private List<double[]> CalculateArcPoints(
          double x0,
          double y0,
          double angle,
          double value,
          double angle_1,
          double angle_2,
          double step,
          ChartWindow ww,
          ChartCashItemSeries series)
        {
            List<double[]> doubleList = new List<double[]>();
            double num1 = value;
            double num2 = value;
            // A zero step would never reach angle_2, so it returns an empty list.
            if (step == 0.0)
                return doubleList;
            // The two conditions let the loop run in either direction. A negative step continues
            // while the angle is above angle_2, and a positive step while it is below.
            for (double num3 = angle_1; (step >= 0.0 || num3 > angle_2) && (step <= 0.0 || num3 < angle_2); num3 += step)
            {
                // This is the point (r·cos t, r·sin t) rotated by angle; num1 and num2 are both
                // the radius.
                double num4 = num1 * Math.Cos(num3) * Math.Cos(angle) - num2 * Math.Sin(num3) * Math.Sin(angle);
                double num5 = num2 * Math.Cos(angle) * Math.Sin(num3) + num1 * Math.Cos(num3) * Math.Sin(angle);
                // For relative or log series, the Y data value from the converter is passed
                // through that series' Revert before storing. X is converted the same way in all
                // three cases.
                if (series != null && series.settings.DataType == ChartCashItemSeriesDataType.Relative)
                {
                    doubleList.Add(new double[2]
                    {
                        ww.PointsConverter.GetDataX(num4 + x0),

                        series.settings.relativeDataConverter.Revert(ww.PointsConverter.GetDataY(
                        y0 + num5))
                    });
                }
                else if (series != null && series.settings.DataType == ChartCashItemSeriesDataType.Log)
                {
                    doubleList.Add(new double[2]
                    {
                        ww.PointsConverter.GetDataX(num4 + x0),
                        series.settings.logDataConverter.Revert(ww.PointsConverter.GetDataY(
                        y0 + num5))
                    });
                }
                else
                {
                    doubleList.Add(new double[2]
                    {
                        ww.PointsConverter.GetDataX(x0 + num4),
                        ww.PointsConverter.GetDataY(y0 + num5)
                    });
                }
            }

            return doubleList;
        }
    }
}
