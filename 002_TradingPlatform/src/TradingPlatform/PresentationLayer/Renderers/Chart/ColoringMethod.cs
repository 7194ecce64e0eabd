/*
 * Bar coloring methods; Classic comes first and is the zero default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    public enum ColoringMethod
    {
        Classic, 
        HistoricalVolatility
    }
}
