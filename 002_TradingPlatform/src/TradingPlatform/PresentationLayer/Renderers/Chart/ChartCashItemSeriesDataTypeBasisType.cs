/*
 * Basis point for a series data type: the start of the screen, the data, or the day.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartCashItemSeriesDataTypeBasisType
    {
        BeginOfScreen,
        BeginOfData,
        BeginOfDay,
    }
}
