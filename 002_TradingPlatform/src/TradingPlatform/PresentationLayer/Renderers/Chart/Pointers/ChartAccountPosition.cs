/*
 * Declares an empty public type with no members or behaviour.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.Pointers
{
    public class ChartAccountPosition
    {
    }
}
