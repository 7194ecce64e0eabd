/*
 * Zooming type of a series chart and the last mouse position, which may be null.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using System.Drawing;

    public interface ISeriesZoomableChart
    {
        SeriesChartZoomingType ZoomingType { get; }
        Point? LastMousePosition { get; }
    }
}
