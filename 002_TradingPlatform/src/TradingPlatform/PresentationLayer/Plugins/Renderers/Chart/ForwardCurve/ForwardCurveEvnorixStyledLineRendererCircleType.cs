/*
 * Marker shapes for points on a styled forward curve line: circle, square, triangle or cross.
 */
using TradingPlatform.BusinessLayer;

namespace TradingPlatform.PresentationLayer.Plugins.Renderers.Chart.ForwardCurve
{
    public enum ForwardCurveEvnorixStyledLineRendererCircleType
    {
        Circle,
        Square,
        Triangle,
        Cross
    } 
}
