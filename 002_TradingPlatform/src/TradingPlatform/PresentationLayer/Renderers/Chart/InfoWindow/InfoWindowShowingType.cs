
/*
 * Info window showing types; None is explicitly -1, so zero means IntradayAbsoluteChart.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow
{
    public enum InfoWindowShowingType
    {
        None = -1,
        IntradayAbsoluteChart = 0,
        TicksAbsoluteChart = 1,
        OptionAnalyzer = 2,
        LastChart = 3
    }
}
