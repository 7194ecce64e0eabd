using System.Collections.Generic;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The chart panel's HTML views: its settings (the panel's and the chart's) and the chart's
    /// requests for its settings and its volume-analysis settings.
    /// </summary>
    internal partial class ChartPanel
    {
        /// <summary>
        /// The chart's settings stand in the group "Settings", as a table panel keeps its table's.
        /// </summary>
        public override IList<SettingItem> Settings
        {
            get
            {
                IList<SettingItem> settings = base.Settings;
                if (this.chart != null)
                    settings.Add(new SettingItemGroup("Settings", this.chart.Settings, 0));
                return settings;
            }
            set
            {
                base.Settings = value;
                if (this.chart != null && new SettingsHolder(value).TryGetValue("Settings", out SettingItem item))
                    this.chart.Settings = item.Value as IList<SettingItem>;
            }
        }

        private void InitializeViews()
        {
            this.chart.SettingsRequested += this.ShowPanelSettings;
            this.chart.VASettingsRequested += group => Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = SETTINGS_SCREEN,
                Owner = this,
                Parameters = new PluginParameters(PluginArgNames.plugin, this.chart.VolumeAnalysisRenderersSet)
                    .Add("header", loc._("Volume analysis"))
                    .Add(PluginArgNames.group, group),
            });
        }
    }
}
