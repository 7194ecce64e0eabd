namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Provides method to scale given chart window
    /// </summary>
    public interface IChartScaler
    {
        /// <summary>
        /// Find min and max value
        /// </summary>
        /// <param name="min">Minimal value</param>
        /// <param name="max">Maximal value</param>
        bool FindMinMax(out double min, out double max, ChartWindow window);
    }
}
