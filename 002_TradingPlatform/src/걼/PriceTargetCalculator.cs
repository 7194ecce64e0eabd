/*
 * Turns three horizontal target lines into label texts and hit markers. It reads the middle
 * (entry), upper and lower prices from the lines' screen positions and builds labels with prices,
 * percentages, ticks and a reward/risk ratio. It then scans the bars under the middle line for an
 * entry and the first target touch after it. SetContext must supply the window and drawing
 * parameters before Calculate, since every conversion reads them; HasContext reports whether both
 * are set. Results go to UpArea, DownArea and the three public label fields.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace 걼
{
	internal class PriceTargetCalculator
	{
		public ToolHelpers.TargetArea UpArea
		{
			get
			{
				return this.upArea;
			}
			private set
			{
				this.upArea = value;
			}
		}

		public ToolHelpers.TargetArea DownArea
		{
			get
			{
				return this.downArea;
			}
			private set
			{
				this.downArea = value;
			}
		}

		public PriceTargetCalculator(PriceTargetsDataCacheTool tool)
		{
			this.UpArea = new ToolHelpers.TargetArea();
			this.DownArea = new ToolHelpers.TargetArea();
			this.targetLines = new PriceTargetLines();
			this.tool = tool;
		}

		internal void Calculate(PriceTargetLines lines)
		{
			// The up area spans from the upper line start to the middle line end. The down area
			// spans from the middle start to the middle end's X at the lower line's Y.
			UpArea.SetTarget(lines.UpperLineStart, lines.MiddleLineEnd);
			DownArea.SetTarget(lines.MiddleLineStart, new PointF(lines.MiddleLineEnd.X, lines.LowerLineStart.Y));
			// The bar range comes from the middle line's screen X. The end is clamped to the last
			// bar of the series, and the start is clamped to the first bar.
			int startBar = Math.Max(0, (int)Math.Round((double)this.window.PointsConverter.GetBarIndexByScreenX(lines.MiddleLineStart.X)));
			int endBar = (int)Math.Round((double)this.window.PointsConverter.GetBarIndexByScreenX(lines.MiddleLineEnd.X));
			bool flag = endBar > this.drawingParams.MainPriceRenderer.Series.Count - 1;
			if (flag)
			{
				endBar = this.drawingParams.MainPriceRenderer.Series.Count - 1;
			}
			// Line Y positions become display values, then plain prices through RevertValue, so
			// they match the reverted bar values.
			double middlePrice = this.RevertValue(this.window.PointsConverter.GetDataY(lines.MiddleLineStart.Y));
			double upperPrice = this.RevertValue(this.window.PointsConverter.GetDataY(lines.UpperLineStart.Y));
			double lowerPrice = this.RevertValue(this.window.PointsConverter.GetDataY(lines.LowerLineStart.Y));
			this.UpdateLabels(lowerPrice, middlePrice, upperPrice);
			int entryBar = -1;
			int upperHitBar = -1;
			int lowerHitBar = -1;
			// Entry is the first bar whose high-low range contains the middle price. From that
			// same bar on, the first bar reaching the upper or lower price ends the scan, and a
			// bar touching both counts as upper. Example: middle 100, upper 105, lower 97; a bar
			// spanning 98 to 101 is the entry, and a later high of 105.5 is the upper hit.
			for (int i = startBar; i <= endBar; i++)
			{
				// Price fields 1 and 2 are used as the bar's high and low.
				double high = this.RevertValue(this.drawingParams.MainPriceRenderer.Series.GetValue(i, 1));
				double low = this.RevertValue(this.drawingParams.MainPriceRenderer.Series.GetValue(i, 2));
				bool flag2 = entryBar == -1 && high >= middlePrice && low <= middlePrice;
				if (flag2)
				{
					entryBar = i;
				}
				bool flag3 = entryBar != -1;
				if (flag3)
				{
					bool flag4 = high >= upperPrice;
					if (flag4)
					{
						upperHitBar = i;
						break;
					}
					bool flag5 = low <= lowerPrice;
					if (flag5)
					{
						lowerHitBar = i;
						break;
					}
				}
			}
			bool flag6 = entryBar == -1;
			if (!flag6)
			{
				// Without both an entry and a hit, neither area gets a cross or an arrow.
				bool flag7 = upperHitBar == -1 && lowerHitBar == -1;
				if (!flag7)
				{
					int start = this.GetBarCenterX(entryBar);
					bool flag8 = upperHitBar != -1;
					if (flag8)
					{
						int end = this.GetBarCenterX(upperHitBar);
						UpArea.SetCross(start, end);
						// The arrow runs from the entry bar's center on the middle line to the hit
						// bar's center on the target line.
						UpArea.SetArrow(new PointF((float)start, lines.MiddleLineStart.Y), new PointF((float)end, lines.UpperLineStart.Y));
					}
					else
					{
						bool flag9 = lowerHitBar != -1;
						if (flag9)
						{
							int end2 = this.GetBarCenterX(lowerHitBar);
							DownArea.SetCross(start, end2);
							DownArea.SetArrow(new PointF((float)start, lines.MiddleLineStart.Y), new PointF((float)end2, lines.LowerLineStart.Y));
						}
					}
				}
			}
		}

		/// <summary>
		/// Absolute values, and any data type not listed, pass unchanged. Relative and Log values
		/// go through the main renderer's converters.
		/// </summary>
		private double RevertValue(double value)
		{
			double result = value;
			ChartCashItemSeriesDataType dataType = this.drawingParams.MainPriceRenderer.cashSettings.DataType;
			ChartCashItemSeriesDataType chartCashItemSeriesDataType = dataType;
			if (chartCashItemSeriesDataType != ChartCashItemSeriesDataType.Absolute)
			{
				if (chartCashItemSeriesDataType != ChartCashItemSeriesDataType.Relative)
				{
					if (chartCashItemSeriesDataType == ChartCashItemSeriesDataType.Log)
					{
						result = this.drawingParams.MainPriceRenderer.cashSettings.logDataConverter.Revert(value);
					}
				}
				else
				{
					result = this.drawingParams.MainPriceRenderer.cashSettings.relativeDataConverter.Revert(value);
				}
			}
			else
			{
				result = value;
			}
			return result;
		}

		/// <summary>
		/// Long puts the first title on the upper label and uses ratio |upper-middle| /
		/// |lower-middle|; Short swaps titles and ratio. Example, long: middle 100, upper 106,
		/// lower 97 gives 2. Other modes leave the titles empty and the ratio 0.
		/// </summary>
		private void UpdateLabels(double lower, double middle, double upper)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			double num = 0.0;
			PriceTargetsDataCacheTool.PriceTargetsMode selectedMode = this.tool.SelectedMode;
			PriceTargetsDataCacheTool.PriceTargetsMode priceTargetsMode = selectedMode;
			if (priceTargetsMode != PriceTargetsDataCacheTool.PriceTargetsMode.Long)
			{
				if (priceTargetsMode == PriceTargetsDataCacheTool.PriceTargetsMode.Short)
				{
					text = j.ll.걤겈();
					text2 = j.ll.걤걻();
					num = this.GetRewardRiskRatio(upper, middle, lower);
				}
			}
			else
			{
				text = j.ll.걤걻();
				text2 = j.ll.걤겈();
				num = this.GetRewardRiskRatio(lower, middle, upper);
			}
			// Complicated labels show price, percent from middle and ticks, while Simplified
			// labels drop the ticks. Other billet views leave the fields unchanged.
			bool flag = this.tool.Billets == PriceTargetsDataCacheTool.BilletView.Complicated;
			if (flag)
			{
				this.UpperLabelText = string.Concat(new string[]
				{
					text,
					j.ll.걤걇(),
					this.drawingParams.Symbol.FormatPrice(upper),
					j.ll.걤검(),
					this.GetPercent(middle, upper).ToString(j.ll.걤걋()),
					j.ll.걤겫(),
					Convert.ToString(this.GetTicks(middle, upper))
				});
				this.MiddleLabelText = string.Concat(new string[]
				{
					j.ll.걤걠(),
					j.ll.걤걇(),
					Convert.ToString(num),
					j.ll.걤걧(),
					this.drawingParams.Symbol.FormatPrice(middle)
				});
				this.LowerLabelText = string.Concat(new string[]
				{
					text2,
					j.ll.걤걇(),
					this.drawingParams.Symbol.FormatPrice(lower),
					j.ll.걤검(),
					this.GetPercent(middle, lower).ToString(j.ll.걤걋()),
					j.ll.걤겫(),
					Convert.ToString(this.GetTicks(middle, lower))
				});
				return;
			}
			bool flag2 = this.tool.Billets == PriceTargetsDataCacheTool.BilletView.Simplified;
			if (flag2)
			{
				this.UpperLabelText = string.Concat(new string[]
				{
					text,
					j.ll.걤걇(),
					this.drawingParams.Symbol.FormatPrice(upper),
					j.ll.걤검(),
					this.GetPercent(middle, upper).ToString(j.ll.걤걋()),
					j.ll.걤것()
				});
				this.MiddleLabelText = string.Concat(new string[]
				{
					j.ll.걤겳(),
					j.ll.걤걇(),
					Convert.ToString(num),
					j.ll.걤겶(),
					this.drawingParams.Symbol.FormatPrice(middle)
				});
				this.LowerLabelText = string.Concat(new string[]
				{
					text2,
					j.ll.걤걇(),
					this.drawingParams.Symbol.FormatPrice(lower),
					j.ll.걤검(),
					this.GetPercent(middle, lower).ToString(j.ll.걤걋()),
					j.ll.걤것()
				});
			}
		}

		/// <summary>
		/// Rounds up: a distance of 0.27 with tick size 0.05 is 5.4, giving 6.
		/// </summary>
		private double GetTicks(double x, double y)
		{
			return Math.Ceiling(Math.Abs(x - y) / this.drawingParams.Symbol.TickSize);
		}

		private double GetRewardRiskRatio(double x, double y, double z)
		{
			return Math.Round(Math.Abs(z - y) / Math.Abs(x - y), 2);
		}

		/// <summary>
		/// Distance as a percent of x, to 2 places: 100 to 106 gives 6.
		/// </summary>
		private double GetPercent(double x, double y)
		{
			return Math.Round(Math.Abs(x - y) / x * 100.0, 2);
		}

		/// <summary>
		/// Adds half the bar width: a screen X of 400 with XScale 8 gives 404.
		/// </summary>
		private int GetBarCenterX(int barIndex)
		{
			return (int)((double)this.window.PointsConverter.GetScreenX(barIndex) + (double)this.window.XScale / 2.0);
		}

		internal void SetContext(ChartWindow window, ChartRendererDrawingAdvancedParams drawingParams)
		{
			this.window = window;
			this.drawingParams = drawingParams;
		}

		internal bool HasContext()
		{
			return this.drawingParams != null && this.window != null;
		}

		private const string RewardRiskRatioTitle = "Reward/Risk Ratio";

		private const string RewardRiskShortTitle = "Rw/R";

		private const string TakeProfitTitle = "TP";

		private const string StopLossTitle = "SL";

		private PriceTargetsDataCacheTool tool;

		private PriceTargetLines targetLines;

		private ChartWindow window;

		private ChartRendererDrawingAdvancedParams drawingParams;

		public string UpperLabelText;

		public string MiddleLabelText;

		public string LowerLabelText;

		private ToolHelpers.TargetArea upArea;

		private ToolHelpers.TargetArea downArea;
	}
}
