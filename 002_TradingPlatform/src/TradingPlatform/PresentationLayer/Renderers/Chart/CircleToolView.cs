/*
 * Draws a circle from a center point (0) and an edge point (1), and keeps a ring of sample points
 * in data coordinates for the curve base class. UpdateAdditionalPoints samples
 * AdditionalPointsCount points around the circle in screen space, converts them back to data
 * values and stores them from index 2. CurveToolView.UpdateScreenPoints then projects them back
 * into lastCurvePoints, which DrawCircle passes to 걼걍 and the hit test walks. Draw and
 * UpdateAdditionalPoints log exceptions at Trace level instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using j;
using 걼;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class CircleToolView : CurveToolView
	{
		public override string Title
		{
			get
			{
				return ll.걥결();
			}
		}

		public CircleToolView(DataCacheTool tool) : base(tool)
		{
		}

		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			try
			{
				this.DrawCircle(gr, ww, false);
				base.Draw(gr, ww, param);
			}
			catch (Exception ex)
			{
				Core.Instance.Loggers.Log(ex, null, LoggingLevel.Trace, null);
			}
		}

		private void DrawCircle(Graphics gr, ChartWindow ww, bool drawHalo)
		{
			bool flag = this.lastCurvePoints == null;
			if (!flag)
			{
				// Draws the circle from the current screen metrics as a bounding box: a center at
				// (100,100) and an edge at (130,140) give radius 50 and the box (50,50,100,100).
				bool flag2 = DebugSettings.Level >= 0;
				if (flag2)
				{
					int centerX;
					int centerY;
					int edgeX;
					int edgeY;
					int radius;
					this.GetCircleMetrics(out centerX, out centerY, out edgeX, out edgeY, out radius);
					FillableDataCacheTool fillableDataCacheTool = this.dataCacheTool as FillableDataCacheTool;
					bool fill = fillableDataCacheTool.fill;
					if (fill)
					{
						gr.FillEllipse(fillableDataCacheTool.FillBrush, centerX - radius, centerY - radius, radius * 2, radius * 2);
					}
					gr.DrawEllipse(this.dataCacheTool.Pen, centerX - radius, centerY - radius, radius * 2, radius * 2);
				}
				PointF[] curvePoints = this.lastCurvePoints.ToArray();
				// The sampled outline goes to 걼걍 only when it has more than two points and its
				// first point lies within ±1e9 on both axes.
				bool flag3 = curvePoints.Length > 2;
				if (flag3)
				{
					bool flag4 = this.lastCurvePoints[0].X < 9.999999999999999E+08 && this.lastCurvePoints[0].Y < 9.999999999999999E+08 && this.lastCurvePoints[0].X > -9.999999999999999E+08;
					if (flag4)
					{
						bool flag5 = this.lastCurvePoints[0].Y < 9.999999999999999E+08 && this.lastCurvePoints[0].Y > -9.999999999999999E+08;
						if (flag5)
						{
							걼걍.걼(gr, this.dataCacheTool.Pen, curvePoints, ww.ClientRectangle);
							FillableDataCacheTool fillableDataCacheTool2 = this.dataCacheTool as FillableDataCacheTool;
							bool fill2 = fillableDataCacheTool2.fill;
							if (fill2)
							{
								걼걍.겅(gr, fillableDataCacheTool2.FillBrush, curvePoints, ww.ClientRectangle);
							}
						}
					}
				}
				// The halo pass runs only when called from DrawSelection.
				bool flag6 = drawHalo;
				if (flag6)
				{
					걼걍.걼(gr, this.dataCacheTool.PenHalo, curvePoints, ww.ClientRectangle);
				}
			}
		}

		internal override void UpdateAdditionalPoints(ChartWindow ww, int pointIndex, ChartCashItemSeries cashItemSeries = null)
		{
			try
			{
				// Screen points are refreshed first so the radius is measured from the current
				// positions.
				base.UpdateScreenPointsALL(ww, cashItemSeries, true);
				List<double[]> list = this.CalculateCirclePoints(ww, cashItemSeries);
				// Samples go into slots 2, 3 and so on of a copy, which is then assigned back
				// whole, so the center and edge in slots 0 and 1 stay unchanged. An empty list
				// leaves the stored points as they were.
				double[][] points = this.dataCacheTool.CopyPoints();
				for (int i = 0; i < list.Count; i++)
				{
					points[2 + i] = list[i];
				}
				this.dataCacheTool.Points = points;
			}
			catch (Exception ex)
			{
				Core.Instance.Loggers.Log(ex, null, LoggingLevel.Trace, null);
			}
		}

		private List<double[]> CalculateCirclePoints(ChartWindow ww, ChartCashItemSeries cashItemSeries)
		{
			List<double[]> list = new List<double[]>();
            this.GetCircleMetrics(out var centerX, out var centerY, out var edgeX, out var edgeY, out var radius);
			// A zero radius, such as an edge drawn on the center pixel, yields no samples.
			bool flag = radius == 0;
			List<double[]> result;
			if (flag)
			{
				result = list;
			}
			else
			{
				double rotation = 0.0;
				double x = (double)radius;
				double angle = 0.0;
				double y = (double)radius;
				// The loop covers about one full turn: with 100 samples the step is 0.0628 rad and
				// the last sample sits at 6.2172 rad.
				double step = 6.28 / (double)this.dataCacheTool.AdditionalPointsCount;
				for (int k = 0; k < this.dataCacheTool.AdditionalPointsCount; k++)
				{
					angle = step * (double)k;
					// With rotation 0 and x = y = radius, these reduce to radius·cos(angle) and
					// radius·sin(angle); radius 50 at angle 0 gives (50, 0).
					double offsetX = x * Math.Cos(angle) * Math.Cos(rotation) - y * Math.Sin(angle) * Math.Sin(rotation);
					double offsetY = y * Math.Cos(rotation) * Math.Sin(angle) + x * Math.Cos(angle) * Math.Sin(rotation);
					// Relative and Log series run the screen-derived Y through their converter's
					// Revert, mirroring the Calculate call CurveToolView applies when it projects
					// stored samples to the screen.
					bool flag2 = cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Relative;
					if (flag2)
					{
						list.Add(new double[]
						{
							ww.PointsConverter.GetDataX((double)centerX + offsetX),
							cashItemSeries.settings.relativeDataConverter.Revert(ww.PointsConverter.GetDataY((double)centerY + offsetY))
						});
					}
					else
					{
						bool flag3 = cashItemSeries != null && cashItemSeries.settings.DataType == ChartCashItemSeriesDataType.Log;
						if (flag3)
						{
							list.Add(new double[]
							{
								ww.PointsConverter.GetDataX((double)centerX + offsetX),
								cashItemSeries.settings.logDataConverter.Revert(ww.PointsConverter.GetDataY((double)centerY + offsetY))
							});
						}
						else
						{
							list.Add(new double[]
							{
								ww.PointsConverter.GetDataX((double)centerX + offsetX),
								ww.PointsConverter.GetDataY((double)centerY + offsetY)
							});
						}
					}
				}
				result = list;
			}
			return result;
		}

		protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			bool flag = this.AllowSelection();
			if (flag)
			{
				this.DrawCircle(gr, ww, true);
			}
			this.DrawAllPoints(gr, ww);
		}

		protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
		{
			// The center-to-edge radius line is drawn as a plain segment without a ray.
			base.DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], DrawingRayType.NoRay);
		}

		private void GetCircleMetrics(out int centerX, out int centerY, out int edgeX, out int edgeY, out int radius)
		{
			centerX = this.screenPoints[0][0];
			centerY = this.screenPoints[0][1];
			edgeX = this.screenPoints[1][0];
			edgeY = this.screenPoints[1][1];
			// Truncated to whole pixels: a center at (0,0) and an edge at (3,4) give radius 5.
			radius = (int)ChartMath.CalcDistanceFromPointToPoint(new Point(centerX, centerY), new Point(edgeX, edgeY));
		}
	}
}
