/*
 * Crosshair modes; None comes first, so it is the zero default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{

    public enum CrossHairMode
    {
        None,
        Usual,
        Advanced
    }
}
