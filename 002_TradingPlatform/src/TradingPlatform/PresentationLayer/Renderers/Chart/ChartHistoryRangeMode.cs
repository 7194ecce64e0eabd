/*
 * History range modes: last, custom, or last from the left border.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartHistoryRangeMode
    {
        Last,

        Custom,

        LastFromLeftBorder,
    }
}
