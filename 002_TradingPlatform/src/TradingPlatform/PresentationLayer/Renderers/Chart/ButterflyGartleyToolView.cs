using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using j;
using 걼;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class ButterflyGartleyToolView : ToolView
	{
		public override string Title
		{
			get
			{
				return ll.겍겑();
			}
		}

		public ButterflyGartleyToolView(DataCacheTool tool) : base(tool)
		{
			// With PointLevel 5, the four ratio labels take slots 5–8 after the five point labels
			// in 0–4, which gives nine billets.
			this.BilletsCount = 9;
			// Draw reads fill, FillBrush and Pen from fillableTool, so the tool passed in must be
			// a FillableDataCacheTool.
			this.fillableTool = (this.dataCacheTool as FillableDataCacheTool);
		}

		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			bool flag = this.dataCacheTool.PointsInitialized > 0;
			if (flag)
			{
				// The array is reallocated only when the point count changes, so it is reused from
				// frame to frame.
				bool flag2 = this.various.Length != this.screenPoints.Length;
				if (flag2)
				{
					this.various = new Point[this.screenPoints.Length];
				}
				for (int i = 0; i < this.screenPoints.Length; i++)
				{
					this.various[i] = new Point(this.screenPoints[i][0], this.screenPoints[i][1]);
				}
				Point[] triangle = Enumerable.ToArray<Point>(Enumerable.Take<Point>(this.various, 3));
				bool flag3 = this.fillableTool.fill;
				if (flag3)
				{
					걼걍.걼(gr, this.fillableTool.FillBrush, triangle, ww.ClientRectangle);
				}
				걼걍.걤(gr, this.fillableTool.Pen, triangle, ww.ClientRectangle);
				걼걍.겅(gr, this.dataCacheTool.Pen, this.various[1], this.various[3], ww.ClientRectangle);
				bool flag4 = this.dataCacheTool.PointsInitialized > 1;
				// Ratio label 1 sits midway along edge 0–2 and label 2 along edge 1–3. Labels 3
				// and 4 appear only after the fourth point, on edges 2–4 and 0–4.
				if (flag4)
				{
					this.DrawRatioLabel(gr, this.various[0], this.various[2], 1);
				}
				bool flag5 = this.dataCacheTool.PointsInitialized > 2;
				if (flag5)
				{
					this.DrawRatioLabel(gr, this.various[1], this.various[3], 2);
				}
				bool flag6 = this.dataCacheTool.PointsInitialized > 3;
				if (flag6)
				{
					triangle = new Point[]
					{
						this.various[2],
						this.various[3],
						this.various[4]
					};
					bool fill = this.fillableTool.fill;
					if (fill)
					{
						걼걍.걼(gr, this.fillableTool.FillBrush, triangle, ww.ClientRectangle);
					}
					걼걍.걤(gr, this.fillableTool.Pen, triangle, ww.ClientRectangle);
					걼걍.겅(gr, this.dataCacheTool.Pen, this.various[0], this.various[4], ww.ClientRectangle);
					this.DrawRatioLabel(gr, this.various[2], this.various[4], 3);
					this.DrawRatioLabel(gr, this.various[0], this.various[4], 4);
				}
				this.DrawPointLabels(gr);
			}
			base.Draw(gr, ww, param);
		}

		private void DrawPointLabels(Graphics gr)
		{
			for (int i = 1; i < this.dataCacheTool.PointsInitialized; i++)
			{
				string text = this.billetValues[i];
				Size size = gr.MeasureString(text, this.dataCacheTool.Font).ToSize();
				// Screen Y grows downward, so a previous point with a larger Y lies below this
				// one, and the label goes above it. For example, previous Y 200, current Y 100 and
				// text height 14 give an offset of -24, so the label's top edge is at 76.
				int offset = (this.various[i - 1].Y > this.various[i].Y)? (-size.Height - 10) : 10;
				Point point = new Point(this.various[i].X - size.Width / 2, this.various[i].Y + offset);
				this.billetRects[i] = this.DrawBilletWithText(gr, text, this.dataCacheTool.Font, point, default(Color));
				// Point 0's label is placed in the same pass as point 1's, because its
				// above-or-below choice depends on point 1's position.
				bool flag = i == 1;
				if (flag)
				{
					offset = ((this.various[1].Y > this.various[0].Y)? (-size.Height - 10) : 10);
					point = new Point(this.various[0].X - size.Width / 2, this.various[0].Y + offset);
					this.billetRects[0] = this.DrawBilletWithText(gr, this.billetValues[0], this.dataCacheTool.Font, point, default(Color));
				}
			}
		}

		private void DrawRatioLabel(Graphics gr, Point start, Point end, int index)
		{
			string text = this.GetRatioText(index);
			Size size = gr.MeasureString(text, this.dataCacheTool.Font).ToSize();
			// Centers the text on the segment's midpoint: from (0,0) to (100,40) with 30x10 text,
			// the origin is (35,15) and the text's center is (50,20).
			int x = (start.X + end.X - size.Width) / 2;
			int y = (start.Y + end.Y - size.Height) / 2;
			Point point = new Point(x, y);
			this.billetRects[this.dataCacheTool.PointLevel - 1 + index] = this.DrawBilletWithText(gr, text, this.dataCacheTool.Font, point, default(Color));
		}

		private string GetRatioText(int index)
		{
			bool flag = index < 1;
			string result;
			if (flag)
			{
				result = string.Empty;
			}
			else
			{
				// For indices 1–3 the ratio is |P[index+1].Y − P[index].Y| / |P[index].Y −
				// P[index−1].Y|. For example, Y values 100, 110, 104 give 6/10 = 0.6 for index 1.
				// Index 4 instead uses |P1 − P4| / |P1 − P0|. A zero delta returns empty text
				// before any division.
				double delta = this.dataCacheTool.Points[index][1] - this.dataCacheTool.Points[index - 1][1];
				bool flag2 = delta == 0.0;
				if (flag2)
				{
					result = string.Empty;
				}
				else
				{
					result = (((index < 4)? (Math.Abs(this.dataCacheTool.Points[index + 1][1] - this.dataCacheTool.Points[index][1]) / Math.Abs(delta)) : (Math.Abs(this.dataCacheTool.Points[1][1] - this.dataCacheTool.Points[4][1]) / Math.Abs(this.dataCacheTool.Points[1][1] - this.dataCacheTool.Points[0][1])))).ToString(ll.겇겠());
				}
			}
			return result;
		}

		public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
		{
			// Tests the four connecting lines using the screen positions cached by the last Draw,
			// then falls back to the base check.
			bool flag = this.IsSelectedLineWithRay(this.various[1], this.various[3], screenRect, x, y) || this.IsSelectedLineWithRay(this.various[0], this.various[4], screenRect, x, y) || this.IsSelectedLineWithRay(this.various[2], this.various[4], screenRect, x, y) || this.IsSelectedLineWithRay(this.various[0], this.various[2], screenRect, x, y);
			return flag || base.IsSelectCheck(x, y, screenRect);
		}

		protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			this.DrawAllPoints(gr, ww);
		}

		protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
		{
			// Draws the open chain 0–1, 1–2 and so on up to point PointLevel−1, with no closing
			// segment.
			for (int i = 0; i < this.dataCacheTool.PointLevel - 1; i++)
			{
				int next = i + 1 < this.dataCacheTool.PointLevel ? (i + 1) : 0;
				걼걍.겅(gr, this.dataCacheTool.Pen, this.various[i], this.various[next], ww.ClientRectangle);
			}
		}

		private FillableDataCacheTool fillableTool;

		/// <summary>
		/// Holds one label per pattern point, index-aligned with various.
		/// </summary>
		private readonly string[] billetValues = new string[]
		{
			ll.겍갿(),
			ll.걉겴(),
			ll.걉겷(),
			ll.걉겄(),
			ll.걉걱()
		};

		private Point[] various = new Point[5];
	}
}
