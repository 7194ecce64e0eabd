/*
 * Declares the public ChartDrawingHelper class in the plugins namespace.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ChartDrawingHelper
    {
    }
}
