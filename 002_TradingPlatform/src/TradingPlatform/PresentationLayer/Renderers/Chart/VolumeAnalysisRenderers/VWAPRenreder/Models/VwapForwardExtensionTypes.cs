/*
 * VWAP forward extension scopes: VWAP only, VWAP plus STD, or all.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder.Models
{

    public enum VwapForwardExtensionTypes
    {
        VWAPOnly,
        VWAPplusSTD,
        All
    }
}
