/*
 * Preset settings set that combines the power trades renderer and base settings, with Populate and
 * StoreUserSettings operations.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades
{
    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.PowerTrades;

    public interface IPowerTradesRendererPresetSettingsSet : IPowerTradesRendererSettingsSet, IPowerTradesBaseSettings
    {
        void Populate();
        void StoreUserSettings();
    }
}
