namespace TradingPlatform.PresentationLayer.Renderers.Table
{
    using System.Drawing;
    /// <summary>
    /// How a histogram cell draws its value: as a bar of the cell's width scaled by MaxValue.
    /// </summary>
    public class TableHistogramItemInfo
    {
        public double MaxValue = 1;
        public TableHistogramItemOrientation Orientation;

        /// <summary>
        /// The bar's brush.
        /// </summary>
        public Brush 갾걛;
    }
}
