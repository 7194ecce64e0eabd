using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A marker of the price at one point, shown as a price plate.
    /// </summary>
    public class PriceMarkerDataCacheTool : DataCacheTool
    {
        private SolidBrush fillBrush;
        private SolidBrush pricePointBrush;

        public override DrawingType Type => DrawingType.PriceLabel;

        public PriceMarkerDataCacheTool()
        {
            InitPoints(1);
        }

        public override int MinPointsCount => 1;

        public override int MaxPointsCount => 1;

        /// <summary>
        /// Price of the marker's point.
        /// </summary>
        public double Price => this.Points[0][1];

        /// <summary>
        /// The price as the symbol formats it, set when the marker is drawn.
        /// </summary>
        public string FormatedPrice { get; set; } = string.Empty;

        /// <summary>
        /// Tick size at the marker's price.
        /// </summary>
        public double Step { get; set; }

        /// <summary>
        /// Number of digits the formatted tick size has.
        /// </summary>
        public int RoundoffLength { get; set; }

        public Brush FillBrush => this.fillBrush != null && this.fillBrush.Color == this.Color ? this.fillBrush : this.fillBrush = new SolidBrush(this.Color);

        public Brush PricePointBrush => this.pricePointBrush != null && this.pricePointBrush.Color == this.FontColor ? this.pricePointBrush : this.pricePointBrush = new SolidBrush(this.FontColor);

    }
}
