namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Window of an XY diagram: besides the price (Y) range of every chart window it keeps a value
    /// range on X, so both axes are linear (PointsCoverterXY maps through them) instead of X
    /// counting bars.
    /// </summary>
    public class EvnorixChartDiagramWindow : ChartWindow
    {
        public EvnorixChartDiagramWindow(ChartPriceScaleRenderer priceScaleRenderer, ChartPriceScaleRenderer leftPriceScaleRenderer)
            : base(priceScaleRenderer, leftPriceScaleRenderer)
        {
        }

        /// <summary>
        /// Smallest X value shown, at the client rectangle's left edge.
        /// </summary>
        public double FminFloatX { get; private set; }

        /// <summary>
        /// Largest X value shown, at the client rectangle's right edge.
        /// </summary>
        public double FmaxFloatX { get; private set; }

        /// <summary>
        /// Shows X values from min to max across the client width: XScale becomes pixels per X
        /// unit. An empty or reversed range keeps the previous one.
        /// </summary>
        public void SetXRange(double min, double max)
        {
            if (!(max > min))
                return;

            this.FminFloatX = min;
            this.FmaxFloatX = max;
            this.CalcXScale();
        }

        /// <summary>
        /// XScale from the X range and the client width, after a layout changed the width.
        /// </summary>
        public void CalcXScale()
        {
            double range = this.FmaxFloatX - this.FminFloatX;
            int width = this.ClientRectangle.Width;
            if (range > 0 && width > 0)
                this.XScale = width / range;
        }
    }
}
