/*
 * Actions the mouse wheel can perform on a chart, each with a Description display text.
 */
using System.ComponentModel;

namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartMouseWheelAction
    {
        [Description("Scroll")]
        Scroll,

        [Description("Zoom")]
        Zoom,

        [Description("Price Zoom")]
        PriceZoom,

        [Description("Zoom to cursor")]
        ZoomToCursor
    }
}
