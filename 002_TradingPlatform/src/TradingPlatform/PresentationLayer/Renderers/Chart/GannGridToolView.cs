/*
 * Draws a Gann grid, a lattice of 45-degree lines spaced from the two anchor screen points, and
 * hit-tests it. DrawGann rebuilds the whole lattice on each paint. It derives one square step from
 * the anchor offsets, then walks nodes along two diagonals through the first anchor. It emits
 * every segment through DrawGannLine, which both paints the segment and records it in
 * glLinesCache. IsSelectCheck tests the mouse against exactly those cached segments, so selection
 * follows whatever the last Draw or DrawSelection produced. When no segment is hit, it falls back
 * to the anchors' bounding box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class GannGridToolView : ToolView
    {
        #region Properties
        public override string Title => Resources.GannGrid;
        #endregion Properties

        #region Fields

        /// <summary>
        /// Endpoints {x1, y1, x2, y2} of each segment painted by the last DrawGann call; the list
        /// is emptied at the start of each call.
        /// </summary>
        private List<int[]> glLinesCache;

        #endregion Fields

        #region Constructors
        public GannGridToolView(DataCacheTool dcTool) : base(dcTool)
        {
            this.glLinesCache = new List<int[]>();
        }
        #endregion Constructors

        #region Methods

        void DrawGann(Graphics gr, ChartWindow ww, bool isSelected)
        {
            try
            {
                this.glLinesCache.Clear();
                GannGridDataCacheTool dt = dataCacheTool as GannGridDataCacheTool;
                Pen pen = isSelected ? dt.PenHighlight : dt.Pen;
                var cw = ww.ClientRectangle;

                // Offsets under 10 px on either axis, including negative ones, are replaced by
                // +10, so the step below can never be zero.
                double height = screenPoints[1][1] - screenPoints[0][1];
                double width = screenPoints[1][0] - screenPoints[0][0];
                if (Math.Abs(height) < 10)
                    height = 10;
                if (Math.Abs(width) < 10)
                    width = 10;

                // With angle pi/4, cos and sin are equal, so stepX and stepY are both the diagonal
                // over sqrt(2), truncated. For offsets 30 and 40 the diagonal is 50 and each step
                // is 35, giving square cells.
                double angle = Math.PI / 4;
                double diagonal = Math.Sqrt(height * height + width * width);
                int stepX = Math.Abs((int)(diagonal * Math.Cos(angle)));
                int stepY = Math.Abs((int)(diagonal * Math.Sin(angle)));
                // Stops when the window is smaller than one step in both directions; the width is
                // compared with stepY, which equals stepX here.
                if (cw.Height < stepY && cw.Width < stepY)
                    return;

                // Twice the number of steps that fit across the larger window side; it bounds how
                // far the up-left walk runs and how long the full diagonals are drawn.
                int count = Math.Max(cw.Height / stepY, cw.Width / stepX) * 2;
                int startY = screenPoints[0][1];
                int startX = screenPoints[0][0];
                // Shifts the starting node in whole double steps, so it stays on a lattice node:
                // first right and down until it is no more than two steps off the left edge, then
                // up until it is within two steps below the window.
                while (startX < -2 * stepX)
                {
                    startX += 2 * stepX;
                    startY += 2 * stepY;
                }
                while (startY > cw.Height + 2 * stepY)
                    startY -= 2 * stepY;

                int y = startY;
                int x = startX;
                // Clip edges extend past the top and right border by the pen width, at least 3 px,
                // so line ends are not cut visibly short.
                double top = cw.Top - (pen.Width > 3 ? pen.Width : 3);
                double bottom = cw.Bottom;
                double right = cw.Right + (pen.Width > 3 ? pen.Width : 3);

                // Walks nodes up and to the left of the start along the main diagonal, drawing one
                // clipped ray from each; the second point passed only fixes the slope.
                for (; y > -stepY * count || x > -stepX * count; y -= stepY, x -= stepX)
                    DrawClippedGannLine(gr, ww, pen, isSelected, x, y, x - stepX, y - stepY, top, bottom, right);

                y = startY + stepY;
                x = startX + stepX;
                // Continues the same diagonal down and to the right of the start until both
                // coordinates leave the window.
                while (y < cw.Height || x < cw.Width)
                {
                    DrawClippedGannLine(gr, ww, pen, isSelected, x, y, x + stepX, y + stepY, top, bottom, right);
                    y += stepY;
                    x += stepX;
                }

                y = startY;
                x = startX;
                // Walks nodes up and to the right along the anti-diagonal and draws through each a
                // long down-right diagonal, spanning count steps back and twice count forward. The
                // call after the loop adds one more line for the node where the walk stopped.
                while (y > -cw.Width)
                {
                    DrawGannLine(gr, ww, pen, isSelected, x - stepX * count, y - stepY * count, x + 2 * stepX * count, y + 2 * stepY * count);
                    y -= stepY;
                    x += stepX;
                }
                DrawGannLine(gr, ww, pen, isSelected, x - stepX * count, y - stepY * count, x + 2 * stepX * count, y + 2 * stepY * count);
            }
            catch (Exception ee)
            {

            }
        }

        /// <summary>
        /// Draws from (x1, y1) one ray with the opposite slope of the given second point, which is
        /// up and to the right for the equal steps used here. It ends on the top edge when that
        /// crossing lies between 0 and right. Otherwise it ends on the right edge when that
        /// crossing lies between top and bottom, and nothing is drawn when neither holds. Example:
        /// from (100, 200) with top -3 the top crossing is x = 100 + 203 = 303.
        /// </summary>
        private void DrawClippedGannLine(Graphics gr, ChartWindow ww, Pen pen, bool isSelected, double x1, double y1, double x2, double y2, double top, double bottom, double right)
        {
            double endY = top;
            double endX = -(endY - y1) * (x2 - x1) / (y2 - y1) + x1;
            if (endX >= 0 && endX <= right)
            {
                DrawGannLine(gr, ww, pen, isSelected, (int)x1, (int)y1, (int)endX, (int)endY);
                return;
            }

            endX = right;
            endY = y1 - (endX - x1) * (y2 - y1) / (x2 - x1);
            if (endY >= top && endY <= bottom)
                DrawGannLine(gr, ww, pen, isSelected, (int)x1, (int)y1, (int)endX, (int)endY);
        }

        /// <summary>
        /// Every painted grid segment passes through here, so the cache matches what is on screen.
        /// </summary>
        private void DrawGannLine(Graphics gr, ChartWindow ww, Pen pen, bool isSelected, int x1, int y1, int x2, int y2)
        {
            this.glLinesCache.Add(new int[] { x1, y1, x2, y2 });
            DrawLineWithRay(gr, ww, x1, y1, x2, y2, DrawingRayType.NoRay, pen, null, isSelected, dataCacheTool.PenHalo);
        }

        /// <summary>
        /// Cached segments lying wholly above the window or wholly right of it are skipped before
        /// the line hit test. If none is hit, a point inside the anchors' bounding box still
        /// selects the tool when the base check agrees.
        /// </summary>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            if (this.glLinesCache.Count > 0)
            {
                for (int i = 0; i < this.glLinesCache.Count; i++)
                {
                    var line = this.glLinesCache[i];
                    if (line[1] <= 0 && line[3] <= 0 || line[0] >= screenRect.Width && line[2] >= screenRect.Width)
                        continue;
                    if (IsSelectedLineWithRay(new Point(line[0], line[1]), new Point(line[2], line[3]), screenRect, x, y))
                        return true;
                }
            }
            if (screenPoints.Length == 2)
            {
                var left = Math.Min(screenPoints[0][0], screenPoints[1][0]);
                var right = Math.Max(screenPoints[0][0], screenPoints[1][0]);
                var top = Math.Min(screenPoints[0][1], screenPoints[1][1]);
                var down = Math.Max(screenPoints[0][1], screenPoints[1][1]);
                return x >= left && x <= right && y >= top && y <= down && base.IsSelectCheck(x, y, screenRect);
            }
            return false;
        }

        public override void Draw(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            DrawGann(gr, ww, false);

            base.Draw(gr, ww, param);
        }

        /// <summary>
        /// Unlike Draw, the base selection drawing is not called; only the highlighted grid and the
        /// anchor points are painted.
        /// </summary>
        protected override void DrawSelection(Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            if (AllowSelection())
                DrawGann(gr, ww, true);
            DrawAllPoints(gr, ww);
        }

        /// <summary>
        /// The line joining the two anchors is drawn only while at least one of them is inside the
        /// window.
        /// </summary>
        protected override void DrawGeneralLines(Graphics gr, ChartWindow ww)
        {
            if (ww.ClientRectangle.Contains(this.screenPoints[0][0], this.screenPoints[0][1])
                || ww.ClientRectangle.Contains(this.screenPoints[1][0], this.screenPoints[1][1]))
            {
                DrawGeneralLineWithRay(gr, ww, this.screenPoints[0][0], this.screenPoints[0][1], this.screenPoints[1][0], this.screenPoints[1][1], DrawingRayType.NoRay);
            }
        }

        #endregion Methods
    }
}
