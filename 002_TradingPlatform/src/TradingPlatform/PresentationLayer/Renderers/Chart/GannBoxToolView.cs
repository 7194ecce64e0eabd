/*
 * Draws a box between two anchors, with an optional fill, divided by a horizontal and a vertical
 * line at each fraction in Percents. Every line is labelled at both ends. levelPoints and
 * billetRects share a layout of four blocks, each percents.Length long: left ends, right ends, top
 * ends and bottom ends. IsSelectCheck tests against the points stored by the last Draw, and
 * DrawSelection only draws anchor handles.
 */
using System;
using System.Drawing;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Utils;
using Rectangle = System.Drawing.Rectangle;


namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public class GannBoxToolView : ToolView
    {
        /// <summary>
        /// These are the anchor screen points copied as Point values. The array is resized in Draw
        /// whenever the screen point count changes.
        /// </summary>
        private Point[] cornerPoints;
        private Point[] levelPoints;
        private double[] percents;
        private const int LinesPerLevel = 4;
        /// <summary>
        /// The signed width and height from corner 0 to corner 1. Their signs decide which way
        /// labels are pushed so they sit outside the box.
        /// </summary>
        private int horizontalLength;
        private int verticalLength;
        /// <summary>
        /// The pixel gap between a box edge and its label, taken from the truncated font size.
        /// </summary>
        private int billetOffset;

        public override string Title => (j.ll.겍겷());

        public GannBoxToolView(DataCacheTool dataCacheTool)
          : base(dataCacheTool)
        {
            this.cornerPoints = new Point[dataCacheTool.PointLevel];
            this.percents = ((GannBoxDataCacheTool)this.dataCacheTool).Percents;
            // Each percent yields four billets and four line ends, one per side of the box.
            this.BilletsCount = this.percents.Length * 4;
            this.levelPoints = new Point[this.BilletsCount];
            this.billetOffset = (int)dataCacheTool.Font.Size;
        }

        public override void Draw(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            // Any exception thrown while drawing, including one from base.Draw, is caught and
            // discarded, so a frame may end with only part of the tool drawn.
            try
            {
                // Nothing of the box is drawn until at least one point is initialized, but
                // base.Draw still runs.
                if (this.dataCacheTool.PointsInitialized > 0)
                {
                    if (this.cornerPoints.Length != this.screenPoints.Length)
                        this.cornerPoints = new Point[this.screenPoints.Length];
                    for (int index = 0; index < this.screenPoints.Length; ++index)
                        this.cornerPoints[index] = new Point(this.screenPoints[index][0], this.screenPoints[index][1]);
                    FillableDataCacheTool dataCacheTool = (FillableDataCacheTool)this.dataCacheTool;
                    if (dataCacheTool.fill)
                    {
                        // The fill polygon runs corner 0, the same X at corner 1's Y, corner 1,
                        // then corner 1's X at corner 0's Y.
                        Point[] boxPolygon = new Point[4]
                        {
                this.cornerPoints[0],
                new Point(this.cornerPoints[0].X, this.cornerPoints[1].Y),
                this.cornerPoints[1],
                new Point(this.cornerPoints[1].X, this.cornerPoints[0].Y)
                        };
                        PolygonFillHelper.Fill(gr, dataCacheTool.FillBrush, boxPolygon, ww.ClientRectangle);
                    }

                    // One measured text size is used to place every label, whatever its actual
                    // text.
                    Size textSize = gr.MeasureString((j.ll.겍겄()), this.dataCacheTool.Font).ToSize();
                    this.horizontalLength = this.cornerPoints[1].X - this.cornerPoints[0].X;
                    this.verticalLength = this.cornerPoints[1].Y - this.cornerPoints[0].Y;
                    for (int index = 0; index < this.percents.Length; ++index)
                    {
                        string label = this.percents[index].ToString((j.ll.겇겠()));
                        // The percent scales the signed height. Corners at Y 100 and 300 with 0.25
                        // give a level at 150; reversed corners give 250.
                        int levelY = (int)(this.cornerPoints[0].Y + this.verticalLength * this.percents[index]);
                        this.levelPoints[index] = new Point(this.cornerPoints[0].X, levelY);
                        this.levelPoints[this.percents.Length + index] = new Point(this.cornerPoints[1].X, levelY);
                        // The horizontal level line is clipped to the client rectangle before
                        // drawing.
                        DrawingUtils.DrawClipped(gr, this.dataCacheTool.Pen, this.levelPoints[index], this.levelPoints[this.percents.Length + index], ww.ClientRectangle);
                        Point leftLocation = this.GetBilletLocation(GannBoxToolView.BilletSide.Left, textSize, levelY, this.billetOffset);
                        this.billetRects[index] = this.DrawBilletWithText(gr, label, this.dataCacheTool.Font, leftLocation, new Color());
                        Point rightLocation = this.GetBilletLocation(GannBoxToolView.BilletSide.Right, textSize, levelY, this.billetOffset);
                        this.billetRects[this.percents.Length + index] = this.DrawBilletWithText(gr, label, this.dataCacheTool.Font, rightLocation, new Color());
                        // Vertical levels are placed the same way along the signed width, from
                        // corner 0's X.
                        int levelX = (int)(this.cornerPoints[0].X + (this.cornerPoints[1].X - this.cornerPoints[0].X) * this.percents[index]);
                        this.levelPoints[2 * this.percents.Length + index] = new Point(levelX, this.cornerPoints[0].Y);
                        this.levelPoints[3 * this.percents.Length + index] = new Point(levelX, this.cornerPoints[1].Y);
                        DrawingUtils.DrawClipped(gr, this.dataCacheTool.Pen, this.levelPoints[2 * this.percents.Length + index], this.levelPoints[3 * this.percents.Length + index], ww.ClientRectangle);
                        Point topLocation = this.GetBilletLocation(GannBoxToolView.BilletSide.Top, textSize, levelX, this.billetOffset);
                        this.billetRects[2 * this.percents.Length + index] = this.DrawBilletWithText(gr, label, this.dataCacheTool.Font, topLocation, new Color());
                        Point bottomLocation = this.GetBilletLocation(GannBoxToolView.BilletSide.Bottom, textSize, levelX, this.billetOffset);
                        this.billetRects[3 * this.percents.Length + index] = this.DrawBilletWithText(gr, label, this.dataCacheTool.Font, bottomLocation, new Color());
                    }
                }

                base.Draw(gr, ww, param);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Both the horizontal and the vertical line of each level are tested before falling back
        /// to the base check.
        /// </summary>
        public override bool IsSelectCheck(int x, int y, Rectangle screenRect)
        {
            for (int index = 0; index < this.percents.Length; ++index)
            {
                if (this.IsSelectedLineWithRay(this.levelPoints[index], this.levelPoints[this.percents.Length + index], screenRect, x, y) || this.IsSelectedLineWithRay(this.levelPoints[2 * this.percents.Length + index], this.levelPoints[3 * this.percents.Length + index], screenRect, x, y))
                    return true;
            }

            return base.IsSelectCheck(x, y, screenRect);
        }

        protected override void DrawSelection(
          Graphics gr,
          ChartWindow ww,
          ChartRendererDrawingAdvancedParams param)
        {
            this.DrawAllPoints(gr, ww);
        }

        /// <summary>
        /// Returns a label's top-left corner. Left and Top sit beside corner 0's edges, Right and
        /// Bottom beside corner 1's. Each is flipped when the box is reversed so the label stays
        /// outside, and centred on the given coordinate. For example, corner 0 at X 200, width 40
        /// and offset 9 give X 151 when horizontalLength is positive.
        /// </summary>
        private Point GetBilletLocation(
          GannBoxToolView.BilletSide side,
          Size textSize,
          int coordinate,
          int offset)
        {
            switch (side)
            {
                case GannBoxToolView.BilletSide.Left:
                    return new Point(this.horizontalLength > 0 ? this.cornerPoints[0].X - textSize.Width - offset : this.cornerPoints[0].X + offset, coordinate - textSize.Height / 2);
                case GannBoxToolView.BilletSide.Right:
                    return new Point(this.horizontalLength > 0 ? this.cornerPoints[1].X + offset : this.cornerPoints[1].X - textSize.Width - offset, coordinate - textSize.Height / 2);
                case GannBoxToolView.BilletSide.Top:
                    return new Point(coordinate - textSize.Width / 2, this.verticalLength > 0 ? this.cornerPoints[0].Y - textSize.Height - offset : this.cornerPoints[0].Y + offset);
                case GannBoxToolView.BilletSide.Bottom:
                    return new Point(coordinate - textSize.Width / 2, this.verticalLength > 0 ? this.cornerPoints[1].Y + offset : this.cornerPoints[1].Y - textSize.Height - offset);
                default:
                    return new Point();
            }
        }

        private enum BilletSide
        {
            Left,
            Right,
            Top,
            Bottom,
        }
    }
}
