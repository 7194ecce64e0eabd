using System;
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys;
using TradingPlatform.PresentationLayer.Plugins.Hotkeys.Custom;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;
using TradingPlatform.PresentationLayer.Renderers.Chart;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The chart panel's HTML views: its settings (the panel's and the chart's) and its custom
    /// hotkeys, and the chart's requests for its settings, its volume-analysis settings, the
    /// indicator lookup and the symbol lookup.
    /// </summary>
    internal partial class ChartPanel : IIndicatorSupportedPlugin
    {
        /// <summary>
        /// The chart has no hotkeys of its own; the custom hotkeys the user makes on the settings
        /// screen are of the kinds a chart carries out.
        /// </summary>
        public List<Hotkey> Hotkeys { get; } = new List<Hotkey>();

        public static CustomHotkeysContainer CustomHotkeys { get; } = new CustomHotkeysContainer(CustomHotkeysType.ChangeSymbol, CustomHotkeysType.AddIndicator, CustomHotkeysType.PlaceCustomOrder);

        /// <summary>
        /// The indicator goes on the chart, with the settings given, if any.
        /// </summary>
        public void AddIndicator(IndicatorInfo info, IList<SettingItem> settings)
        {
            Indicator indicator = this.chart.AddIndicator(info);
            if (indicator != null && settings != null)
                indicator.Settings = settings;
        }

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

        /// <summary>
        /// A template's drawings keep the symbol they were drawn on: applying a template takes every symbol out of its
        /// settings, the drawings' too (ClearSymbols), and a drawing without one has no chart to show on. They are set
        /// aside and loaded after the rest, as a paste loads drawings.
        /// </summary>
        protected override void ApplyTemplate(IList<SettingItem> settings)
        {
            var chartSettings = new SettingsHolder(settings).GetValueOrDefault("Settings")?.Value as IList<SettingItem>;
            SettingItem drawings = new SettingsHolder(chartSettings).GetValueOrDefault(Resources.Drawings);
            chartSettings?.Remove(drawings);
            base.ApplyTemplate(settings);
            if (drawings != null && this.chart.Drawings is CompositeToolsCache cache)
                cache.LoadDrawings(new SettingsHolder(new[] { drawings }));
        }

        private void InitializeViews()
        {
            this.chart.IndicatorLookupRequested += () => Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = INDICATORS_LOOKUP,
                Owner = this,
                Parameters = new PluginParameters(PluginParameterKeys.IndicatorLookupCallback, new Action<IndicatorInfo>(info => this.AddIndicator(info, null)))
                    .Add(PluginArgNames.position, this.Window.Mouse.Position),
            });
            this.chart.SymbolChangingRequested += () => Application.Instance.SendCommand(new ApplicationCommandOpenPlugin
            {
                Name = SYMBOLS_LOOKUP,
                Owner = this,
                Parameters = new PluginParameters("callback", new Action<IList<Symbol>>(symbols =>
                {
                    if (symbols.FirstOrDefault() is Symbol symbol)
                        this.CurrentSymbol = symbol;
                }))
                    .Add(PluginArgNames.position, this.Window.Mouse.Position)
                    .Add("SelectedSymbol", this.CurrentSymbol),
            });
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
