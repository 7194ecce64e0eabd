/*
 * Draws a comment as a text box centered on screen point 1, with a connector from the anchor at
 * point 0 to the midpoint of the box side facing it. The connector is left out when the anchor
 * lies inside the box. Handles are drawn while the comment is selected or moving, but none at
 * point 1, because the box stands for it. A hit inside the selected area counts as point 1, and
 * moves made while no point is selected are ignored.
 */
using System;
using System.Drawing;
using j;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
	public class CommentToolView : TextToolView
	{
		public override string Title
		{
			get
			{
				return ll.거();
			}
		}

		public CommentToolView(DataCacheTool dataCacheTool) : base(dataCacheTool)
		{
			this.commentTool = (this.dataCacheTool as CommentDataCacheTool);
			base.Options.TextAreaRadius = 2;
		}

		protected override int FindSelectedPoint(int x, int y)
		{
			// Any hit inside SelectedArea picks point 1, so dragging the box moves the text
			// position.
			bool flag = this.SelectedArea.Contains(x, y);
			int result;
			if (flag)
			{
				result = 1;
			}
			else
			{
				result = base.FindSelectedPoint(x, y);
			}
			return result;
		}

		protected override void DrawPoint(Graphics gr, ChartWindow ww, int x, int y, bool highlight)
		{
			// The handle is skipped by coordinates, so any point lying on exactly the same pixel
			// as point 1 is also left undrawn.
			bool flag = x == this.screenPoints[1][0] && y == this.screenPoints[1][1];
			if (!flag)
			{
				base.DrawPoint(gr, ww, x, y, highlight);
			}
		}

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            // The text is measured first because the box is centered with it: point (200,100) with
            // 80x20 text puts the box origin at (160,90).
            this.UpdateTextSize(gr);
            var x = screenPoints[1][0] - TextSize.Width / 2.0f;
            var y = screenPoints[1][1] - TextSize.Height/ 2.0f;
            this.SetTextLocation(x, y);
            if (!TextArea.Contains(screenPoints[0][0], screenPoints[0][1]))
            {
                var leftPoint = new PointF(TextArea.X, TextArea.Y + TextArea.Height / 2.0f);
                var topPoint = new PointF(TextArea.X + TextArea.Width / 2.0f, TextArea.Y);
                var rightPoint = new PointF(TextArea.Right, TextArea.Y + TextArea.Height / 2.0f);
                var bottomPoint = new PointF(TextArea.X + TextArea.Width / 2.0f, TextArea.Bottom);
                var dx = screenPoints[1][0] - screenPoints[0][0];
                var dy = screenPoints[1][1] - screenPoints[0][1];
                // The angle runs from the anchor to the text center, with screen Y growing
                // downward. An anchor at (100,100) and a center at (100,160) give 90°, so the
                // connector meets the top side.
                var degreeValue = Math.Atan2(dy, dx) * 180 / Math.PI;

                // calculating point on rectangle to create right creation of direction point;
                if (degreeValue > -45 && degreeValue <= 45)
                {
                    DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1], 
                                    leftPoint.X, leftPoint.Y, DrawingRayType.NoRay, 
                                    commentTool.Pen);
                }
                else if (degreeValue > 45 && degreeValue <= 135)
                {
                    DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1],
                        topPoint.X, topPoint.Y, DrawingRayType.NoRay,
                        commentTool.Pen);
                }
                else if (degreeValue > -135 && degreeValue <= -45)
                {
                    DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1],
                        bottomPoint.X, bottomPoint.Y, DrawingRayType.NoRay,
                        commentTool.Pen);
                }
                else
                {
                    DrawLineWithRay(gr, ww, screenPoints[0][0], screenPoints[0][1],
                        rightPoint.X, rightPoint.Y, DrawingRayType.NoRay,
                        commentTool.Pen);
                }
            }

            if (selection.CurrentState == SelectionState.Selected || movement.Moving)
            {
                DrawAllPoints(gr, ww); 
            }
            this.DrawTextArea(gr, TextArea, SelectedArea);
        }

        protected override void MoveScreenPoints(ChartWindow ww, int pointNo, double newX, double newY, ChartCashItemSeries cashItemSeries = null, bool callFireUpdate = true, bool callUpdateAdditionalPoints = true)
		{
			// When no point is selected the move is dropped, so the stored points stay where they
			// are.
			bool flag = movement.SelectedPointIndex == -1;
			if (!flag)
			{
				base.MoveScreenPoints(ww, pointNo, newX, newY, cashItemSeries, callFireUpdate, callUpdateAdditionalPoints);
			}
		}

		private CommentDataCacheTool commentTool;

		private struct LineSegment
		{
			public PointF Start { readonly get; set; }

			public PointF End { readonly get; set; }
		}
	}
}
