/*
 * Text area locations with explicit values; no member is zero.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum TextAreaLocation
    {
        Top = 1,
        Botton = 2
    }
}
