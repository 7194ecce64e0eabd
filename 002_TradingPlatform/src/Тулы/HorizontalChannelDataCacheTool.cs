namespace Тулы
{
    using System.Globalization;
    using TradingPlatform.BusinessLayer.Chart;
    using TradingPlatform.PresentationLayer.Renderers.Chart;

    /// <summary>
    /// Data of the four-point horizontal channel: its points, line, fill, and the price label of
    /// each point.
    /// </summary>
    public class HorizontalChannelDataCacheTool : FillableDataCacheTool
    {
        public HorizontalChannelDataCacheTool()
        {
            InitPoints(4);
        }

        public override DrawingType Type => DrawingType.ParallelChannel;

        public override int MinPointsCount => 4;

        public override int MaxPointsCount => 4;

        /// <summary>
        /// The label of a point: its price, as the symbol writes prices.
        /// </summary>
        public string GetText(int pointIndex)
        {
            if (pointIndex < 0 || pointIndex >= PointLevel)
                return string.Empty;

            double price = GetPoint(pointIndex).Item2;
            return Symbol != null ? Symbol.FormatPrice(price) : price.ToString(CultureInfo.CurrentCulture);
        }
    }
}
