/*
 * Draws a price marker: a small dot at the marked price and, above it, a rounded label holding the
 * formatted price, with a triangle pointing down at the dot. Draw keeps the screen position and
 * the stored price in step through beVal, the last price seen. If the price is unchanged, the
 * position is the source and the price is re-read from screen Y. If the price has changed, the
 * marker is moved to it. The label and dot rectangles computed while drawing are the hit areas for
 * IsSelectCheck.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using TradingPlatform.PresentationLayer.Plugins;
    using Localization = TradingPlatform.BusinessLayer.Localization;
    using System.Drawing;
    using System;
    using System.Drawing.Drawing2D;
    using System.Linq;

    public class PriceMarkerToolView : ToolView
    {
        private const double PriceRectangleScaleWidth = 0.2;
        private const double PriceRectangleScaleHeight = 0.2;
        private const int Offset = 9;
        private const int ArrowOffset = 7;
        private const int CornerRadius = 2;
        private Rectangle priceRectangle;
        private PriceMarkerDataCacheTool toolInstance;
        private bool onPaint;
        private double beVal;

        private Rectangle pricePointRectangle;

        public override string Title
        {
            get
            {
                return Localization.StringTable.PriceMarkerTitle();
            }
        }

        public PriceMarkerToolView(DataCacheTool dataCacheTool)
            : base(dataCacheTool)
        {
            toolInstance = dataCacheTool as PriceMarkerDataCacheTool;
        }

        public override bool IsSelectCheck(int x, int y, System.Drawing.Rectangle screenRect)
        {
            // Both rectangles are set during Draw, so before the first draw they hit no point.
            return priceRectangle.Contains(x, y) || pricePointRectangle.Contains(x, y);
        }

        public override void Draw(System.Drawing.Graphics gr, ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            base.Draw(gr, ww, param);

            if (dataCacheTool.PointsInitialized != 1)
            {
                return;
            }

            // Tick size and its digit count are read only once, on the first drawn frame.
            if (!this.onPaint)
            {
                this.InitializeSymbolInformation(ww, param);
            }

            // If the price is unchanged since the last frame, it is re-derived from the point's
            // screen Y, so moving the marker updates its value.
            if (toolInstance.Price == this.beVal)
            {
                this.UpdatePriceText(ww, param);
            }

            // If the price was changed from outside, the point moves to that price's screen Y and
            // the text is reformatted.
            if (toolInstance.Price != this.beVal)
            {
                this.MoveScreenPoints(ww, 0, this.screenPoints[0][0], ww.PointsConverter.GetScreenY(this.toolInstance.Price), null, true, true);
                this.toolInstance.FormatedPrice = param.Symbol.FormatPrice(this.toolInstance.Price);
                this.beVal = this.toolInstance.Price;
            }

            this.DrawPricePoint(gr);
            this.DrawFirstPoint(gr);
        }

        private void DrawFirstPoint(Graphics gr)
        {
            var priceTextSize = gr.MeasureString(this.toolInstance.FormatedPrice, dataCacheTool.Font);
            // The label box is 20% larger than the text in each direction, centered on the point,
            // with its bottom 9 pixels above it. Example: 50x10 text at point (200,300) gives a
            // 60x12 box at (170,279).
            var borderWidth = priceTextSize.Width + (priceTextSize.Width * PriceRectangleScaleWidth);
            var borderHeight = priceTextSize.Height + (priceTextSize.Height * PriceRectangleScaleHeight);

            var textLocation = new Point(this.screenPoints[0][0] - ((int)borderWidth / 2), this.screenPoints[0][1] - (int)borderHeight - Offset);

            this.priceRectangle = new Rectangle(textLocation.X, textLocation.Y, (int)borderWidth, (int)borderHeight);

            gr.FillPath(this.toolInstance.FillBrush, this.ArrowPath());
            gr.FillPath(this.toolInstance.FillBrush, RoundedRect(this.priceRectangle, CornerRadius));
            gr.DrawString(this.toolInstance.FormatedPrice, dataCacheTool.Font, dataCacheTool.Pen.Brush, this.priceRectangle, new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
        }

        private GraphicsPath ArrowPath()
        {
            // The triangle starts one pixel inside the box bottom so no gap shows, is 7 pixels
            // wide, and ends 4 pixels below the box. With the example box, its tip is at Y 295.
            var topLeft = new PointF(this.screenPoints[0][0] - (ArrowOffset / 2f), this.priceRectangle.Bottom - 1);
            var topRight = new PointF(this.screenPoints[0][0] + (ArrowOffset / 2f), this.priceRectangle.Bottom - 1);
            var bottomPoint = new PointF(this.screenPoints[0][0], this.priceRectangle.Bottom + 4);

            GraphicsPath arrowPath = new GraphicsPath();
            arrowPath.AddLine(topLeft, topRight);
            arrowPath.AddLine(topRight, bottomPoint);
            arrowPath.AddLine(bottomPoint, topLeft);
            arrowPath.CloseFigure();

            return arrowPath;
        }

        /// <summary>
        /// Updates the price text.
        /// </summary>
        /// <param name="ww">The chart window.</param>
        /// <param name="param">The ChartRendererDrawingAdvancedParams.</param>
        private void UpdatePriceText(ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            var val = this.ConvertPrice(ww.PointsConverter.GetDataY(this.screenPoints[0][1]), param.MainPriceRenderer);

            this.toolInstance.FormatedPrice = param.Symbol.FormatPrice(val);
            // The formatted text is parsed back into Points[0][1], so the stored price carries the
            // same rounding as the text. If parsing fails, TryParse writes 0.
            double.TryParse(this.toolInstance.FormatedPrice, out this.toolInstance.Points[0][1]);

            this.beVal = this.toolInstance.Price;
        }

        /// <summary>
        /// Draws the price point.
        /// </summary>
        /// <param name="gr">The Graphics.</param>
        private void DrawPricePoint(Graphics gr)
        {
            // A 4x4 dot centered on the point, which is also the second hit area.
            this.pricePointRectangle = new Rectangle(
                this.screenPoints[0][0] - 2,
                this.screenPoints[0][1] - 2,
                4,
                4);

            gr.FillEllipse(this.toolInstance.PricePointBrush, this.pricePointRectangle);
        }

        /// <summary>
        /// Initializes the symbol information.
        /// </summary>
        /// <param name="ww">The chart window.</param>
        /// <param name="param">The ChartRendererDrawingAdvancedParams.</param>
        private void InitializeSymbolInformation(ChartWindow ww, ChartRendererDrawingAdvancedParams param)
        {
            this.toolInstance.Step = param.Symbol.GetTickSize(this.toolInstance.Price);
            this.toolInstance.RoundoffLength = this.ArabicString(param.Symbol.FormatPrice(this.toolInstance.Step));

            this.UpdatePriceText(ww, param);

            this.onPaint = true;
        }

        private double ConvertPrice(double dataY, ChartMainPriceRenderer mainPriceRenderer)
        {
            double price = dataY;

            // Reverts relative or logarithmic scaling so the value is an actual price; other data
            // types pass through unchanged.
            switch (mainPriceRenderer.cashSettings.DataType)
            {
                case ChartCashItemSeriesDataType.Relative:
                    price = mainPriceRenderer.cashSettings.relativeDataConverter.Revert(dataY);
                    break;
                case ChartCashItemSeriesDataType.Log:
                    price = mainPriceRenderer.cashSettings.logDataConverter.Revert(dataY);
                    break;
                default:
                    price = dataY;
                    break;   
            }

            return price;
        }

        private int ArabicString(string value)
        {
            int lenth = 0;

            // Counts the digits at the end of the string and stops at the first non-digit.
            // Example: "0.25" gives 2, and a string made only of digits gives its full length.
            foreach (var item in value.Reverse())
            {
                if (!int.TryParse(item.ToString(), out int result))
                {
                    break;
                }

                lenth++;
            }

            return lenth;
        }

        public static GraphicsPath RoundedRect(Rectangle bounds, int radius)
        {
            int diameter = radius * 2;
            Size size = new Size(diameter, diameter);

            Rectangle rectangle = new Rectangle(bounds.Location, size);
            GraphicsPath path = new GraphicsPath();

            // With radius 0, the plain rectangle is returned.
            if (radius == 0)
            {
                path.AddRectangle(bounds);
                return path;
            }

            // Quarter arcs are added clockwise from the top-left corner by moving the same box to
            // each corner. CloseFigure joins them with straight edges.
            path.AddArc(rectangle, 180, 90);

            rectangle.X = bounds.Right - diameter;
            path.AddArc(rectangle, 270, 90);

            rectangle.Y = bounds.Bottom - diameter;
            path.AddArc(rectangle, 0, 90);

            rectangle.X = bounds.Left;
            path.AddArc(rectangle, 90, 90);

            path.CloseFigure();
            return path;
        }
    }
}
