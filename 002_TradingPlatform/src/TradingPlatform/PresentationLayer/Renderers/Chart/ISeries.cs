namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Provides general information about data series on the chart
    /// </summary>
    // Every series is a ChartBaseSeries, which owns its data and is disposed when a renderer
    // swaps it out.
    public interface ISeries : System.IDisposable
    {
        /// <summary>
        /// Count of filled elements
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Count of elements that a series can contain (<see cref="ISeries.Count"/>)
        /// </summary>
        int Length { get; }

        /// <summary>
        /// Get series value by index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        double GetValue(int index, int level);
    }
}
