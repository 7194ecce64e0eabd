/*
 * Serves as the base for tools whose shape is a sampled curve. Placed points sit below index
 * PointLevel and curve samples sit at PointLevel and beyond. UpdateScreenPoints regenerates the
 * samples through UpdateAdditionalPoints when the tool asks for it, and refreshes the screen
 * points. It then projects each sample into screen floats in lastCurvePoints, which subclasses
 * draw and IsSelectCheck tests segment by segment.
 */
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class CurveToolView : ToolView
	{
		public CurveToolView(DataCacheTool tool) : base(tool)
		{
		}

		public override void UpdateScreenPoints(ChartWindow ww, ChartCashItemSeries cashItemSeries = null)
		{
			bool forceUpdateAdditionalPoints = this.dataCacheTool.ForceUpdateAdditionalPoints;
			if (forceUpdateAdditionalPoints)
			{
				// The flag is cleared before the call, so one request triggers one regeneration.
				this.dataCacheTool.ForceUpdateAdditionalPoints = false;
                this.UpdateAdditionalPoints(ww, -1, cashItemSeries);
			}
			base.UpdateScreenPointsALL(ww, cashItemSeries, false);
			// Without a series or its settings, the type falls back to the enum's zero value. A
			// type not matched below leaves screenY at 0.
			ChartCashItemSeriesDataType chartCashItemSeriesDataType = ((cashItemSeries != null && cashItemSeries.settings != null) ? cashItemSeries.settings.DataType : 0);
			List<PointF> list = new List<PointF>();
			// A null tool or a PointLevel of 0 leaves the list empty, so lastCurvePoints becomes
			// an empty list, not null.
			bool flag = ((this.dataCacheTool != null) ? new int?(this.dataCacheTool.PointLevel) : default(int?)).GetValueOrDefault() > 0;
			if (flag)
			{
				int i = this.dataCacheTool.PointLevel;
				// The loop is bounded by screenPoints.Length but reads dataCacheTool.Points, so
				// both must be at least that long.
				while (i < this.screenPoints.Length)
				{
					float x = (float)ww.PointsConverter.GetScreenX(this.dataCacheTool.Points[i][0], null);
					float screenY = 0f;
					switch (chartCashItemSeriesDataType)
					{
					case ChartCashItemSeriesDataType.Absolute:
						screenY = (float)ww.PointsConverter.GetScreenY(this.dataCacheTool.Points[i][1]);
						break;
					case ChartCashItemSeriesDataType.Relative:
						screenY = (float)ww.PointsConverter.GetScreenY(cashItemSeries.settings.relativeDataConverter.Calculate(this.dataCacheTool.Points[i][1]));
						break;
					case ChartCashItemSeriesDataType.Log:
						screenY = (float)ww.PointsConverter.GetScreenY(cashItemSeries.settings.logDataConverter.Calculate(this.dataCacheTool.Points[i][1]));
						break;
					}
					list.Add(new PointF(x, screenY));
					i++;
				}
			}
			this.lastCurvePoints = list;
		}

		// The points from PointLevel on are the curve's samples: only the placed points have handles.
		protected override int HandlesCount => this.dataCacheTool.PointLevel;

		public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
		{
			try
			{
				bool flag = this.lastCurvePoints != null;
				if (flag)
				{
					for (int i = 1; i < this.lastCurvePoints.Count; i++)
					{
						// The squared distance to each segment is compared with HitTestSize as it
						// stands. Any exception in this loop is swallowed and the base check
						// decides.
						bool flag2 = ChartMath.CalcDistanceSqrFromPointToSection(this.lastCurvePoints[i - 1], this.lastCurvePoints[i], x, y) <= this.dataCacheTool.HitTestSize;
						if (flag2)
						{
							return true;
						}
					}
				}
			}
			catch
			{
			}
			return base.IsSelectCheck(x, y, screenRect);
		}

		protected List<PointF> lastCurvePoints;
	}
}
