/*
 * Delta calculation choices; AggressorFlag is the zero value, not Default.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart
{
    using TradingPlatform.BusinessLayer;

    public enum DeltaCalculationTypeWithDefault
    {
        AggressorFlag, 
        TickDirection,
        Default,
        BySideOfMarket,
    }
}
