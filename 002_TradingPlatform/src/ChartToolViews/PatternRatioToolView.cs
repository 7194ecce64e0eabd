/*
 * Draws a pattern tool as a clipped polyline through every screen point, then two segments in the
 * pattern pen, from point 1 to 3 and from 3 to 5. Each segment is labeled with a ratio billet once
 * enough points are placed. The points array is reused across draws, and indexes up to 5 assume
 * PointLevel is at least 6.
 */
using System.Drawing;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using ChartToolCommon;

namespace ChartToolViews
{
	internal class PatternRatioToolView : ToolView
	{
		PatternDataCacheTool _patternTool;
		Point[] points;
		Point[] _billetLocations;

		public override string Title
		{
			get
			{
				return StringTable.PatternToolTitle();
			}
		}

		public PatternRatioToolView(DataCacheTool dataCacheTool)
			: base(dataCacheTool)
		{
			BilletsCount = 4;
			_patternTool = dataCacheTool as PatternDataCacheTool;
			points = new Point[dataCacheTool.PointLevel];
			_billetLocations = new Point[BilletsCount];
		}

		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			for (int i = 0; i < dataCacheTool.PointLevel; i++)
			{
				points[i].X = screenPoints[i][0];
				points[i].Y = screenPoints[i][1];
			}


			DrawingUtils.DrawClipped(gr, dataCacheTool.Pen, points, ww.ClientRectangle);

			DrawingUtils.DrawClipped(gr, _patternTool.Pen, points[1], points[3], ww.ClientRectangle);

			// The first ratio label needs three placed points; the second, below, needs five.
			if (dataCacheTool.PointsInitialized >= 3)
			{
				this.DrawRatio(gr, points[1], points[3], 2, 0);
			}

			DrawingUtils.DrawClipped(gr, _patternTool.Pen, points[3], points[5], ww.ClientRectangle);

			if (dataCacheTool.PointsInitialized >= 5)
			{
				this.DrawRatio(gr, points[3], points[5], 4, 1);
			}

			base.Draw(gr, ww, param);
		}

		private void DrawRatio(Graphics gr, Point start, Point end, int ratioIndex, int billetIndex)
		{
			string str = _patternTool.GetRatioText(ratioIndex);
			Size size = gr.MeasureString(str, dataCacheTool.Font).ToSize();
			// Centers the billet on the segment midpoint: start (100,40), end (200,80) and text
			// 40x14 give (130,53).
			_billetLocations[billetIndex].X = (start.X + end.X - size.Width) / 2;
			_billetLocations[billetIndex].Y = (start.Y + end.Y - size.Height) / 2;
			billetRects[billetIndex] = DrawBilletWithText(gr, str, dataCacheTool.Font, _billetLocations[billetIndex], default(Color));
		}
	}
}
