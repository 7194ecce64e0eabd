/*
 * Info window docking: none, top or bottom, with None as zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow
{
    public enum InfoWindowDockingType
    {
        None,
        Top,
        Bottom,
    }
}
