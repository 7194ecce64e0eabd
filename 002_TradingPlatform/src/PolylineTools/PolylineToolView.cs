/*
 * Draws a chart polyline through all of the tool's screen points and shows handles only at its
 * first and last points. Draw converts the integer screen points to PointF and switches the tool
 * pen to round caps and joins. It then passes the points and the window rectangle to 걼걍.겅 and lets
 * the base ToolView draw. Any exception is logged at Trace level instead of being thrown.
 * Selection and point drawing both go through DrawEndPoints, and FindSelectedPoint reports no
 * point under the cursor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.PresentationLayer.Renderers.Chart;
using 걼;

namespace PolylineTools
{
	internal class PolylineToolView : ToolView
	{
		public override string Title
		{
			get
			{
				return DrawingType.Level.GetDescription();
			}
		}

		public PolylineToolView(DataCacheTool tool) : base(tool)
		{
		}

		public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			try
			{
				PointF[] points = new PointF[this.screenPoints.Length];
				for (int i = 0; i < this.screenPoints.Length; i++)
				{
					points[i] = new PointF(this.screenPoints[i][0], this.screenPoints[i][1]);
				}
				Rectangle rectangle = ww.Rectangle;
				// Testing StartCap makes the pen setup run once: later frames see Round and skip
				// it. The changes are made on the tool's own Pen, so they stay for everything else
				// that draws with it.
				bool capsNotRound = this.dataCacheTool.Pen.StartCap != LineCap.Round;
				if (capsNotRound)
				{
					// The miter limit scales with the pen, e.g. 2.25 for a pen of width 2.
					this.dataCacheTool.Pen.MiterLimit = this.dataCacheTool.Pen.Width * 1.125f;
					this.dataCacheTool.Pen.LineJoin = LineJoin.Round;
					this.dataCacheTool.Pen.EndCap = LineCap.Round;
					this.dataCacheTool.Pen.StartCap = LineCap.Round;
				}
				걼걍.겅(gr, this.dataCacheTool.Pen, points, rectangle);
				base.Draw(gr, ww, param);
			}
			catch (Exception ex)
			{
				Core.Instance.Loggers.Log(ex, null, LoggingLevel.Trace, null);
			}
		}

		protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
		{
			this.DrawEndPoints(gr, ww);
		}

		protected override void DrawAllPoints(Graphics gr, ChartWindow ww)
		{
			this.DrawEndPoints(gr, ww);
		}

		/// <summary>
		/// Needs at least one screen point; with exactly one, both calls draw the same handle.
		/// </summary>
		private void DrawEndPoints(Graphics gr, ChartWindow ww)
		{
			this.DrawPoint(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], false);
			this.DrawPoint(gr, ww, this.screenPoints[this.screenPoints.Length - 1][0], this.screenPoints[this.screenPoints.Length - 1][1], false);
		}

		/// <summary>
		/// Returning -1 for every (x, y) means no individual point is ever reported as hit.
		/// </summary>
		protected override int FindSelectedPoint(int x, int y)
		{
			return -1;
		}
	}
}
