/*
 * Loads a chart's power-trades settings from the shared preset provider for the chart's
 * instrument, and falls back to this.걩() when the provider has no usable entry. Storing user
 * settings does nothing.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades
{
    using System.Xml.Linq;

    using TradingPlatform.BusinessLayer;
    using TradingPlatform.BusinessLayer.PowerTrades;


    public class PowerTradesPresetSettingsManager : PowerTradesSettingsManager, IPowerTradesRendererPresetSettingsSet
    {
        public PowerTradesPresetSettingsManager(Chart chart) : base(chart)
        {
        }

        public void Populate()
        {
            XElement settings = PowerTradesPresetSettingsProvider.Instance.GetSettings(this.Chart.Instrument);
            // An entry that is null or has no child elements counts as absent, so only a non-empty
            // entry is applied.
            if (settings != null && settings.HasElements)
            {
                FromXElement(settings, null);
                return;
            }

            this.걩();
        }

        public void StoreUserSettings()
        {
        }
    }
}
