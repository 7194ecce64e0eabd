/*
 * Draws a linear-regression channel between two anchor times. It has a fitted middle line, plus
 * upper and lower lines offset by the fit's Sigma times the tool's deviations, with brushes
 * between them. Moving the tool or finishing its creation sets needRecalculate. The next Draw then
 * calls CalculateCoefficients, which samples the bars between the anchors and fits them. It
 * overwrites both anchors with fitted prices and bar start times and refreshes the screen points
 * before the channel is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class RegressionChanelToolView : ToolView
	{
		public override string Title
		{
			get
			{
				return j.ll.겍겣();
			}
		}

		public RegressionChanelToolView(DataCacheTool tool) : base(tool)
		{
		}

		/// <summary>
		/// needRecalculate and coef are cleared first, so if the fit returns null, Draw shows only
		/// the anchor line.
		/// </summary>
		protected void CalculateCoefficients(ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			RegressionChanelDataCacheTool regressionChanelDataCacheTool = this.dataCacheTool as RegressionChanelDataCacheTool;
			bool flag = regressionChanelDataCacheTool == null;
			if (!flag)
			{
				regressionChanelDataCacheTool.needRecalculate = false;
				regressionChanelDataCacheTool.coef = null;
				double val = Math.Min(regressionChanelDataCacheTool.Points[0][0], regressionChanelDataCacheTool.Points[1][0]);
				double val2 = Math.Max(regressionChanelDataCacheTool.Points[0][0], regressionChanelDataCacheTool.Points[1][0]);
				// Ceiling and Floor keep only whole bars inside the anchors. Example: bar
				// positions 10.4 and 14.7 sample bars 11 to 14.
				int num = (int)Math.Ceiling(ww.PointsConverter.GetBarIndex(val));
				int num2 = (int)Math.Floor(ww.PointsConverter.GetBarIndex(val2));
				List<double[]> list = new List<double[]>();
				ChartCashItemSeries chartCashItemSeries = (ChartCashItemSeries)param.MainPriceRenderer.Series;
				ChartCashItemSeriesDataType dataType = param.EvnorixChart.cashItemSeriesSettings.DataType;
				int num3 = 0;
				for (int i = num; i <= num2; i++)
				{
					// Only bars present exactly in the series are sampled. X is a running count
					// from 1, so gaps between bars do not stretch the X axis.
					bool flag2 = chartCashItemSeries.GetIndex(i, ChartCashItemSeriesGetIndexType.Exactly) >= 0;
					if (flag2)
					{
						double[] array2 = new double[3];
						array2[0] = num3 + 1;
						int priceType = (int)regressionChanelDataCacheTool.PriceType;
						ChartCashItemSeriesDataType chartCashItemSeriesDataType = dataType;
						ChartCashItemSeriesDataType chartCashItemSeriesDataType2 = chartCashItemSeriesDataType;
						// For Relative and Log display, sample values are reverted to absolute
						// prices, so the fit and the stored anchor prices are absolute.
						if (chartCashItemSeriesDataType2 != ChartCashItemSeriesDataType.Absolute)
						{
							if (chartCashItemSeriesDataType2 != ChartCashItemSeriesDataType.Relative)
							{
								if (chartCashItemSeriesDataType2 == ChartCashItemSeriesDataType.Log)
								{
									array2[1] = chartCashItemSeries.settings.logDataConverter.Revert(chartCashItemSeries.GetValue(i, priceType));
								}
							}
							else
							{
								array2[1] = chartCashItemSeries.settings.relativeDataConverter.Revert(chartCashItemSeries.GetValue(i, priceType));
							}
						}
						else
						{
							array2[1] = chartCashItemSeries.GetValue(i, priceType);
						}
						long startDate = 0L;
						long endTime = 0L;
						chartCashItemSeries.GetTime(i, ref startDate, ref endTime);
						// The third element keeps the bar's start time, used below to place the
						// anchors in time.
						array2[2] = startDate;
						list.Add(array2);
						num3++;
					}
				}
				regressionChanelDataCacheTool.coef = ChartUtils.CalculateLinearRegression(list.ToArray());
				bool flag3 = regressionChanelDataCacheTool.coef != null;
				if (flag3)
				{
					// The line is evaluated at the first and last sample X, matched to whichever
					// anchor lies left. Example: samples X 1 to 4 with A 0.5 and B 100 give 100.5
					// on the left anchor and 102 on the right.
					double arg;
					if (regressionChanelDataCacheTool.Points[0][0] < regressionChanelDataCacheTool.Points[1][0])
					{
						arg = list[0][0];
					}
					else
					{
						arg = list[list.Count - 1][0];
					}
					double arg2;
					if (regressionChanelDataCacheTool.Points[0][0] < regressionChanelDataCacheTool.Points[1][0])
					{
						arg2 = list[list.Count - 1][0];
					}
					else
					{
						arg2 = list[0][0];
					}
					regressionChanelDataCacheTool.Points[0][1] = regressionChanelDataCacheTool.coef.A * arg + regressionChanelDataCacheTool.coef.B;
					regressionChanelDataCacheTool.Points[1][1] = regressionChanelDataCacheTool.coef.A * arg2 + regressionChanelDataCacheTool.coef.B;
					// Anchor 0's time becomes the first sample's start time if it was left of
					// anchor 1, else the last sample's.
					regressionChanelDataCacheTool.Points[0][0] = ((regressionChanelDataCacheTool.Points[0][0] < regressionChanelDataCacheTool.Points[1][0]) ? list[0][2] : list[list.Count - 1][2]);
					regressionChanelDataCacheTool.Points[1][0] = ((regressionChanelDataCacheTool.Points[0][0] < regressionChanelDataCacheTool.Points[1][0]) ? list[list.Count - 1][2] : list[0][2]);
					// Screen points are refreshed at once because Draw uses them in this same
					// call.
					this.UpdateScreenPoints(ww, chartCashItemSeries);
				}
			}
		}

		/// <summary>
		/// A flagged refit runs on the first Draw after the flag is set, followed by FireUpdate.
		/// </summary>
		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			RegressionChanelDataCacheTool regressionChanelDataCacheTool = this.dataCacheTool as RegressionChanelDataCacheTool;
			bool flag = regressionChanelDataCacheTool != null;
			if (flag)
			{
				bool needRecalculate = regressionChanelDataCacheTool.needRecalculate;
				if (needRecalculate)
				{
					this.CalculateCoefficients(ww, param);
					this.FireUpdate();
				}
				bool flag2 = regressionChanelDataCacheTool.coef != null;
				if (flag2)
				{
					// Points 0 and 1 are the upper line, 2 and 3 the fitted line, and 4 and 5 the
					// lower line, each pair at the two anchor X positions. Offsets add Sigma times
					// the deviation. Example: price 100, Sigma 2 and UpperDeviation 1.5 put the
					// upper line at 103.
					Point[] array = new Point[6];
					ChartCashItemSeries chartCashItemSeries = (ChartCashItemSeries)param.MainPriceRenderer.Series;
					switch (param.EvnorixChart.cashItemSeriesSettings.DataType)
					{
					case ChartCashItemSeriesDataType.Absolute:
						array[0] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(regressionChanelDataCacheTool.Points[0][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.UpperDeviation));
						array[1] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(regressionChanelDataCacheTool.Points[1][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.UpperDeviation));
						array[2] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(regressionChanelDataCacheTool.Points[0][1]));
						array[3] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(regressionChanelDataCacheTool.Points[1][1]));
						array[4] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(regressionChanelDataCacheTool.Points[0][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.LowerDeviation));
						array[5] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(regressionChanelDataCacheTool.Points[1][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.LowerDeviation));
						break;
					// Stored prices are absolute, so Relative and Log map them through the
					// converter's Calculate to display values before GetScreenY.
					case ChartCashItemSeriesDataType.Relative:
						array[0] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.relativeDataConverter.Calculate(regressionChanelDataCacheTool.Points[0][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.UpperDeviation)));
						array[1] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.relativeDataConverter.Calculate(regressionChanelDataCacheTool.Points[1][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.UpperDeviation)));
						array[2] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.relativeDataConverter.Calculate(regressionChanelDataCacheTool.Points[0][1])));
						array[3] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.relativeDataConverter.Calculate(regressionChanelDataCacheTool.Points[1][1])));
						array[4] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.relativeDataConverter.Calculate(regressionChanelDataCacheTool.Points[0][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.LowerDeviation)));
						array[5] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.relativeDataConverter.Calculate(regressionChanelDataCacheTool.Points[1][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.LowerDeviation)));
						break;
					case ChartCashItemSeriesDataType.Log:
						array[0] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.logDataConverter.Calculate(regressionChanelDataCacheTool.Points[0][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.UpperDeviation)));
						array[1] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.logDataConverter.Calculate(regressionChanelDataCacheTool.Points[1][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.UpperDeviation)));
						array[2] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.logDataConverter.Calculate(regressionChanelDataCacheTool.Points[0][1])));
						array[3] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.logDataConverter.Calculate(regressionChanelDataCacheTool.Points[1][1])));
						array[4] = new Point(this.screenPoints[0][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.logDataConverter.Calculate(regressionChanelDataCacheTool.Points[0][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.LowerDeviation)));
						array[5] = new Point(this.screenPoints[1][0], (int)ww.PointsConverter.GetScreenY(chartCashItemSeries.settings.logDataConverter.Calculate(regressionChanelDataCacheTool.Points[1][1] + regressionChanelDataCacheTool.coef.Sigma * regressionChanelDataCacheTool.LowerDeviation)));
						break;
					}
					gr.DrawLine(this.dataCacheTool.Pen, array[2], array[3]);
					gr.DrawLine(regressionChanelDataCacheTool.UpLinePen, array[0], array[1]);
					gr.DrawLine(regressionChanelDataCacheTool.DownLinePen, array[4], array[5]);
					// Corners are listed 0,1,3,2 and 2,3,5,4 so each quad is traced around its
					// edge instead of crossing itself.
					gr.FillPolygon(regressionChanelDataCacheTool.UpBrush, new Point[]
					{
						array[0],
						array[1],
						array[3],
						array[2]
					});
					gr.FillPolygon(regressionChanelDataCacheTool.DownBrush, new Point[]
					{
						array[2],
						array[3],
						array[5],
						array[4]
					});
				}
			}
			// The anchor-to-anchor line is drawn with the tool pen even when there is no fit.
			gr.DrawLine(this.dataCacheTool.Pen, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1]);
			base.Draw(gr, ww, param);
		}

		/// <summary>
		/// After a move, the next Draw refits with the new anchors.
		/// </summary>
		public override void ProcessMoveFinish()
		{
			base.ProcessMoveFinish();
			(this.dataCacheTool as RegressionChanelDataCacheTool).needRecalculate = true;
		}

		/// <summary>
		/// A newly placed tool is fitted on its first Draw after this.
		/// </summary>
		public override void OnFinishCreationTool()
		{
			base.OnFinishCreationTool();
			(this.dataCacheTool as RegressionChanelDataCacheTool).needRecalculate = true;
		}
	}
}
