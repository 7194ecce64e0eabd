// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Chart
{
    /// <summary>
    /// A chart as the business layer sees it.
    /// </summary>
    public interface IChart
    {
        IChartWindow MainWindow { get; }

        /// <summary>The width of a bar in pixels.</summary>
        int BarsWidth { get; }
    }
}
