namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.VWAPRenreder.Models
{
    using TradingPlatform.BusinessLayer.Utils.CustomSettingsCollection;

    /// <summary>
    /// How far the VWAP forward extension goes: VWAP only, VWAP with deviation, or all.
    /// </summary>
    public enum VwapForwardExtensionTypes
    {
        VWAPOnly,
        VWAPplusSTD,
        All
    }
}
