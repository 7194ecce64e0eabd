namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A series of a diagram that has a legend: its lines' colours and value formatter, and its
    /// number of items.
    /// </summary>
    public interface IChartLegendSeries : IChartLegend
    {
        int Count { get; }
    }
}
