/*
 * Info window display: hidden, a separate window, or attached to the cursor.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.InfoWindow
{

    public enum DisplayVariants
    {
        Hidden,
        SeparateWindow,
        AttachedToCursor
    }
}
