namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// A series of a diagram that has a legend: its lines' colours and value formatter, its
    /// number of items and their values (as ISeries reads them).
    /// </summary>
    public interface IChartLegendSeries : IChartLegend
    {
        int Count { get; }

        double GetValue(int index, int level);
    }
}
