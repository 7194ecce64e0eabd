/*
 * Zoom stick choices: LastBar, which is the zero default, or Cursor.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ChartZoomStickType
    {
        LastBar,

        Cursor
    }
}
