using System;
using System.Globalization;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace ChartToolViews
{
    /// <summary>
    /// A price pattern of six points (a zigzag). The view labels the legs 1–3 and 3–5 with the
    /// ratio of each leg's second swing to its first.
    /// </summary>
    public abstract class PatternDataCacheTool : DataCacheTool
    {
        protected PatternDataCacheTool()
        {
            InitPoints(6);
        }

        public override int MinPointsCount => 6;

        /// <summary>
        /// The ratio of the swing ending at point index+1 to the swing ending at point index, as
        /// a price distance: points 1, 2 and 3 with prices 10, 20 and 15 give 0.5 for index 2.
        /// Empty while the points are not placed or the first swing is flat.
        /// </summary>
        public string GetRatioText(int index)
        {
            if (index < 1 || index + 1 >= this.Points.Length || this.PointsInitialized <= index)
                return string.Empty;
            double first = Math.Abs(this.Points[index][1] - this.Points[index - 1][1]);
            double second = Math.Abs(this.Points[index + 1][1] - this.Points[index][1]);
            if (first == 0)
                return string.Empty;
            return (second / first).ToString("0.000", CultureInfo.InvariantCulture);
        }
    }
}
