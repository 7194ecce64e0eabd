using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.BusinessLayer.Chart;
using TradingPlatform.BusinessLayer.Utils;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A Gann box between two corner points.
    /// </summary>
    public class GannBoxDataCacheTool : FillableDataCacheTool
    {
        public override DrawingType Type => DrawingType.GannBox;

        public GannBoxDataCacheTool()
        {
            InitPoints(2);
        }

        public override int MinPointsCount => 2;

        public override int MaxPointsCount => 2;

        /// <summary>
        /// The Gann divisions of the box's sides (eighths and thirds), as fractions from its
        /// first corner.
        /// </summary>
        public double[] Percents { get; } = { 0, 0.125, 0.25, 1.0 / 3, 0.375, 0.5, 0.625, 2.0 / 3, 0.75, 0.875, 1 };
    }
}
