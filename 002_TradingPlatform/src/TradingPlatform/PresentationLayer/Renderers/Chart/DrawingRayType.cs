/*
 * Ray styles with explicit values; Ray is 1 even though it is declared last.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum DrawingRayType
    {
        NoRay = 0,

        DoubleRay = 2,

        LeftRay = 3,

        RightRay = 4,

        Ray = 1
    }
}
