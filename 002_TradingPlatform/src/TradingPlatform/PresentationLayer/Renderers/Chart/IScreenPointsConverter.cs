namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    /// <summary>
    /// Provides method to convert given x and y points.
    /// </summary>
    public interface IScreenPointsConverter
    {
        /// <summary>
        /// Converts given x and y points to new values (in screen coordinates).
        /// </summary>
        /// <param name="window">Chart window to whose coordinates system converted point belongs.</param>
        /// <param name="screenX">X point.</param>
        /// <param name="screenY">Y point.</param>
        /// <returns>Is converting point should be processed by next converters in chain.</returns>
        bool Convert(ChartWindow window, ref double screenX, ref double screenY);
    }
}
