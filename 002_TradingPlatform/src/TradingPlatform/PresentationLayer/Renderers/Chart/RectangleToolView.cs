/*
 * Draws a rectangle drawing tool on a chart from two opposite anchor corners. The rectangle can be
 * filled, can have horizontal ray bands out to the window edges, and can show price labels and
 * inner text. Draw rebuilds the pointsForRect corner buffer and the derived corners in
 * screenPoints[2] and [3]. DrawSelection and IsSelectCheck reuse that buffer, so they use the
 * corners from the last Draw. UpdateAdditionalPoints keeps the two stored anchors in step when a
 * derived corner is dragged.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class RectangleToolView : ToolView
	{
		public override string Title
		{
			get
			{
				return j.ll.겍걞();
			}
		}

		/// <summary>
		/// False when the tool is not a RectangleDataCacheTool (rc is null), so labels are skipped.
		/// </summary>
		protected virtual bool ShowPriceLabels
		{
			get
			{
				return this.rc != null && this.rc.ShowPriceLabels;
			}
		}

		/// <summary>
		/// rc is null unless the tool is a RectangleDataCacheTool; wg supplies the fill flag and
		/// the fill brush.
		/// </summary>
		public RectangleToolView(DataCacheTool tool) : base(tool)
		{
			this.pointsForRect = new Point[4];
			this.rc = (tool as RectangleDataCacheTool);
			this.wg = (tool as FillableDataCacheTool);
		}

		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			// Any exception in these steps is caught and ignored, so the remaining steps,
			// including base.Draw, are skipped for that call.
			try
			{
				// Corners go round the rectangle in order: (x0,y0), (x0,y1), (x1,y1), (x1,y0).
				// Consecutive entries share an edge, and entry 3 joins back to entry 0.
				this.pointsForRect[0] = new Point(this.screenPoints[0][0], this.screenPoints[0][1]);
				this.pointsForRect[1] = new Point(this.screenPoints[0][0], this.screenPoints[1][1]);
				this.pointsForRect[2] = new Point(this.screenPoints[1][0], this.screenPoints[1][1]);
				this.pointsForRect[3] = new Point(this.screenPoints[1][0], this.screenPoints[0][1]);
				// screenPoints[2] and [3] get the derived corners (x0,y1) and (x1,y0), so
				// screenPoints[2][1] below equals y1.
				this.screenPoints[2][0] = this.screenPoints[0][0];
				this.screenPoints[2][1] = this.screenPoints[1][1];
				this.screenPoints[3][0] = this.screenPoints[1][0];
				this.screenPoints[3][1] = this.screenPoints[0][1];
				Rectangle clipRect = ww.ClientRectangle;
				bool fill = this.wg.fill;
				if (fill)
				{
					걼.걼걍.걼(gr, this.wg.FillBrush, this.pointsForRect, clipRect);
				}
				걼.걼걍.걤(gr, this.dataCacheTool.Pen, this.pointsForRect, clipRect);
				bool flag = this.dataCacheTool.RayType == DrawingRayType.LeftRay || this.dataCacheTool.RayType == DrawingRayType.DoubleRay;
				if (flag)
				{
					// The left band is built only when x0 is right of the clip's left side. It
					// spans from that side to x0 between y0 and y1. It gets the fill brush, and
					// its top and bottom edges get the ray pen.
					bool flag2 = this.screenPoints[0][0] > clipRect.Left;
					if (flag2)
					{
						int x = clipRect.Left;
						Point[] array = new Point[4];
						array[0] = new Point(x, this.screenPoints[0][1]);
						array[1] = new Point(this.screenPoints[0][0], this.screenPoints[0][1]);
						array[2] = new Point(this.screenPoints[0][0], this.screenPoints[2][1]);
						array[3] = new Point(x, this.screenPoints[2][1]);
						걼.걼걍.걼(gr, this.wg.FillBrush, array, clipRect);
						걼.걼걍.겅(gr, this.dataCacheTool.PenRay, array[0], array[1], clipRect);
						걼.걼걍.겅(gr, this.dataCacheTool.PenRay, array[3], array[2], clipRect);
					}
				}
				bool flag3 = this.dataCacheTool.RayType == DrawingRayType.RightRay || this.dataCacheTool.RayType == DrawingRayType.DoubleRay;
				if (flag3)
				{
					// The right band mirrors this from x1 to the clip's right side. Its price
					// labels use FloatingRight, against that side.
					bool flag4 = this.screenPoints[1][0] < clipRect.Right;
					if (flag4)
					{
						int right = clipRect.Right;
						Point[] array2 = new Point[4];
						array2[0] = new Point(this.screenPoints[1][0], this.screenPoints[0][1]);
						array2[1] = new Point(right, this.screenPoints[0][1]);
						array2[2] = new Point(right, this.screenPoints[2][1]);
						array2[3] = new Point(this.screenPoints[1][0], this.screenPoints[2][1]);
						걼.걼걍.걼(gr, this.wg.FillBrush, array2, clipRect);
						걼.걼걍.겅(gr, this.dataCacheTool.PenRay, array2[0], array2[1], clipRect);
						걼.걼걍.겅(gr, this.dataCacheTool.PenRay, array2[3], array2[2], clipRect);
						bool showPriceLabels = this.ShowPriceLabels;
						if (showPriceLabels)
						{
							// Prices are read from the data points: Points[0][1] for the first
							// edge, and Points[2][1], the derived corner sharing anchor 1's price,
							// for the second.
							this.DrawBillet(gr, clipRect, ww, param, array2[0].X, array2[1].Y, this.dataCacheTool.Points[0][1], DrawingBilletPosition.FloatingRight);
							this.DrawBillet(gr, clipRect, ww, param, array2[3].X, array2[2].Y, this.dataCacheTool.Points[2][1], DrawingBilletPosition.FloatingRight);
						}
					}
				}
				else
				{
					// With no ray or a left ray only, labels use FixedRight next to x1.
					bool showPriceLabels2 = this.ShowPriceLabels;
					if (showPriceLabels2)
					{
						this.DrawBillet(gr, clipRect, ww, param, this.screenPoints[1][0], this.screenPoints[0][1], this.dataCacheTool.Points[0][1], DrawingBilletPosition.FixedRight);
						this.DrawBillet(gr, clipRect, ww, param, this.screenPoints[1][0], this.screenPoints[2][1], this.dataCacheTool.Points[2][1], DrawingBilletPosition.FixedRight);
					}
				}
				bool flag5 = this.rc != null && this.rc.ShowInnerText;
				if (flag5)
				{
					// num gets the corner with the smaller X and Y, and num2 the corner with the
					// larger, so the text box has positive size in any anchor order. Example:
					// anchors (100,50) and (40,80) give num 3 = (40,50) and num2 1 = (100,80), a
					// 60 by 30 box.
					Rectangle layoutRectangle = default(Rectangle);
					int num = 0;
					int num2 = 0;
					bool flag6 = this.pointsForRect[2].X < this.pointsForRect[0].X;
					if (flag6)
					{
						bool flag7 = this.pointsForRect[3].Y < this.pointsForRect[2].Y;
						if (flag7)
						{
							num = 3;
							num2 = 1;
						}
						else
						{
							num = 2;
							num2 = 0;
						}
					}
					else
					{
						bool flag8 = this.pointsForRect[1].Y < this.pointsForRect[0].Y;
						if (flag8)
						{
							num = 1;
							num2 = 3;
						}
						else
						{
							num = 0;
							num2 = 2;
						}
					}
					// Text is skipped when the rectangle lies wholly outside the clip area on any
					// side.
					bool flag9 = clipRect.Left > this.pointsForRect[num2].X || clipRect.Right < this.pointsForRect[num].X || clipRect.Top > this.pointsForRect[num2].Y || clipRect.Bottom < this.pointsForRect[num].Y;
					if (!flag9)
					{
						layoutRectangle = new Rectangle(this.pointsForRect[num].X, this.pointsForRect[num].Y, this.pointsForRect[num2].X - this.pointsForRect[num].X, this.pointsForRect[num2].Y - this.pointsForRect[num].Y);
						gr.DrawString(this.rc.InnerRectText, this.rc.InnerTextFont, this.rc.InnerTextFontBrush, layoutRectangle, this.rc.InnerTextStringFormat);
					}
				}
				base.Draw(gr, ww, param);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Draws one price label only when y is within the clip's vertical range. Only the main
		/// window uses the chart's data type; other windows format as Absolute, which rounds to
		/// tick size. Relative passes the price through the relative converter and appends a
		/// suffix, and Log uses a fixed string.
		/// </summary>
		private void DrawBillet(Graphics graf, Rectangle clipRect, ChartWindow ww, ChartRendererDrawingAdvancedParams param, int x, int y, double price, DrawingBilletPosition billetPos)
		{
			bool flag = clipRect.Contains(clipRect.X, y);
			if (flag)
			{
				string text = string.Empty;
				ChartCashItemSeriesDataType chartCashItemSeriesDataType = ww.IsMainWindow ? param.EvnorixChart.cashItemSeriesSettings.DataType : ChartCashItemSeriesDataType.Absolute;
				ChartCashItemSeriesDataType chartCashItemSeriesDataType2 = chartCashItemSeriesDataType;
				if (chartCashItemSeriesDataType2 != ChartCashItemSeriesDataType.Absolute)
				{
					if (chartCashItemSeriesDataType2 != ChartCashItemSeriesDataType.Relative)
					{
						if (chartCashItemSeriesDataType2 == ChartCashItemSeriesDataType.Log)
						{
							text = j.ll.걁();
						}
					}
					else
					{
						text = param.EvnorixChart.cashItemSeriesSettings.relativeDataConverter.Calculate(price).ToString(j.ll.걤걋()) + j.ll.겱걈();
					}
				}
				else
				{
					double Price = param.EvnorixChart.Instrument.RoundPriceToTickSize(price, double.NaN);
					text = param.EvnorixChart.Instrument.FormatPrice(Price);
				}
				int num = 0;
				int num2 = 0;
				SizeF sizeF = graf.MeasureString(text, this.dataCacheTool.Font);
				// Both positions put the label's top 6 px plus the text height above y. FixedRight
				// ends it 8 px left of x, and FloatingRight ends it 5 px left of the clip's right
				// side. Example: 40 by 12 text at y 200 with clip right 800 gives (755, 182).
				switch (billetPos)
				{
				case DrawingBilletPosition.FixedRight:
					num = y - (int)sizeF.Height - 6;
					num2 = x - (int)sizeF.Width - 8;
					break;
				case DrawingBilletPosition.FloatingRight:
					num = y - (int)sizeF.Height - 6;
					num2 = clipRect.Right - (int)sizeF.Width - 5;
					break;
				}
				bool flag2 = this.screenPoints[0][0] < clipRect.Width;
				if (flag2)
				{
					DrawBilletWithText(graf, text, this.dataCacheTool.Font, new Point(num2, num), Color.Empty);
				}
			}
		}

		/// <summary>
		/// Corner 2 shares X with anchor 0 and price with anchor 1, and corner 3 is the reverse.
		/// Dragging either corner copies its values into those anchors; other indices change
		/// nothing.
		/// </summary>
		internal override void UpdateAdditionalPoints(ChartWindow window, int pointIndex, ChartCashItemSeries series = null)
		{
			bool flag = pointIndex == 2;
			if (flag)
			{
				this.dataCacheTool.Points[0][0] = this.dataCacheTool.Points[pointIndex][0];
				this.dataCacheTool.Points[1][1] = this.dataCacheTool.Points[pointIndex][1];
			}
			else
			{
				bool flag2 = pointIndex == 3;
				if (flag2)
				{
					this.dataCacheTool.Points[1][0] = this.dataCacheTool.Points[pointIndex][0];
					this.dataCacheTool.Points[0][1] = this.dataCacheTool.Points[pointIndex][1];
				}
			}
		}

		/// <summary>
		/// Uses pointsForRect from the last Draw; before any Draw it holds four (0,0) points. The
		/// highlight and halo pens are used only when AllowSelection is true, while DrawAllPoints
		/// runs regardless.
		/// </summary>
		protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			try
			{
				bool flag = this.AllowSelection();
				if (flag)
				{
					걼.걼걍.걤(gr, this.dataCacheTool.PenHighlight, this.pointsForRect, ww.ClientRectangle);
					걼.걼걍.걤(gr, this.dataCacheTool.PenHalo, this.pointsForRect, ww.ClientRectangle);
				}
				base.DrawAllPoints(gr, ww);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Tests the four edges of the last drawn outline, pairing corner 3 with corner 0. When a
		/// ray type is set, non-vertical edges also get the ray hit test. Otherwise, or if that
		/// fails, the click hits when the value from CalcDistanceSqrFromPointToSection is at most
		/// HitTestSize.
		/// </summary>
		public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
		{
			for (int i = 0; i < this.pointsForRect.Length; i++)
			{
				int num = i + 1 < this.pointsForRect.Length ? (i + 1) : 0;
				Point start = this.pointsForRect[i];
				Point end = this.pointsForRect[num];
				bool flag = (this.dataCacheTool.RayType != DrawingRayType.NoRay && start.X != end.X && base.IsSelectedLineWithRay(start, end, screenRect, x, y)) || ChartMath.CalcDistanceSqrFromPointToSection(start, end, x, y) <= this.dataCacheTool.HitTestSize;
				if (flag)
				{
					return true;
				}
			}
			return false;
		}

		private readonly RectangleDataCacheTool rc;

		private readonly FillableDataCacheTool wg;

		private Point[] pointsForRect;
	}
}
