/*
 * Keeps per-symbol power-trades settings as XML in two dictionaries, one for user entries and one
 * for downloaded presets, each keyed by symbol name plus connection vendor name. The single
 * instance is created on first access and starts a timer that downloads a symbols document at once
 * and then periodically. Each download replaces the preset entries that carry name and vendor
 * child elements. Lookups prefer a user entry over a preset, and saved entries are tagged with
 * name and vendor so their key can be rebuilt. Only user entries pass through the Settings list,
 * as XML strings.
 */
namespace TradingPlatform.PresentationLayer.Renderers.Chart.VolumeAnalysisRenderers.PowerTrades
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Threading;
    using System.Xml.Linq;

    using TradingPlatform.BusinessLayer;


    public class PowerTradesPresetSettingsProvider : ICustomizable
    {
        private const string SymbolsUrl = "https://updates.example/misc/PowerTrades/symbols.xml";
        /// <summary>
        /// A TimeSpan tick is 100 ns, so 6,000,000,000 ticks equal 600 s and presets refresh every
        /// ten minutes.
        /// </summary>
        private const long UpdatePeriodTicks = 6000000000L;
        private readonly System.Threading.Timer updateTimer;
        private readonly Dictionary<string, XElement> userSettings;
        private readonly Dictionary<string, XElement> presetSettings;
        private static PowerTradesPresetSettingsProvider instance;

        public static PowerTradesPresetSettingsProvider Instance
        {
            get
            {
                var result = instance;
                // The first access creates the instance and activates it, which starts the first
                // download right away.
                if (result == null)
                {
                    result = new PowerTradesPresetSettingsProvider();
                    result.IsActive = true;
                    instance = result;
                }
                return result;
            }
        }

        private bool IsActive
        {
            set
            {
                if (value)
                {
                    // A zero due time runs OnTimerTick immediately, and it then repeats every
                    // UpdatePeriodTicks.
                    this.updateTimer.Change(TimeSpan.Zero, new TimeSpan(UpdatePeriodTicks));
                }
                else
                {
                    this.updateTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                }
            }
        }

        public System.Collections.Generic.IList<SettingItem> Settings
        {
            get
            {
                var settings = new List<SettingItem>();
                // Each user entry becomes a string item named by its key and holding the element's
                // XML text; presets are not included.
                foreach (var element in this.userSettings)
                {
                    settings.Add(new SettingItemString(element.Key, element.Value.ToString()));
                }
                return settings;
            }
            set
            {
                // Non-string items are skipped, and text that is not well-formed XML makes
                // XElement.Parse throw. Entries without child elements are dropped, so an existing
                // key keeps its earlier value.
                foreach (var setting in value)
                {
                    var settingString = setting as SettingItemString;
                    if (settingString != null)
                    {
                        var element = XElement.Parse(settingString.Value.ToString());
                        if (element.HasElements)
                        {
                            this.userSettings[settingString.Name] = element;
                        }
                    }
                }
            }
        }

        private PowerTradesPresetSettingsProvider()
        {
            this.userSettings = new Dictionary<string, XElement>();
            this.presetSettings = new Dictionary<string, XElement>();
            this.updateTimer = new System.Threading.Timer(this.OnTimerTick, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        }

        internal XElement GetSettings(Symbol symbol)
        {
            // Without a connection there is no vendor name to build a key from, so no settings are
            // returned.
            if (symbol?.Connection == null)
            {
                return null;
            }
            var key = BuildKey(symbol.Name, symbol.Connection.VendorName);
            // A user entry shadows a preset for the same symbol and vendor.
            if (this.userSettings.ContainsKey(key))
            {
                return this.userSettings[key];
            }
            if (this.presetSettings.ContainsKey(key))
            {
                return this.presetSettings[key];
            }
            return null;
        }

        internal void SaveSettings(XElement settings, Symbol symbol)
        {
            if (settings == null || !settings.HasElements)
            {
                return;
            }
            if (symbol?.Connection == null)
            {
                return;
            }
            var key = BuildKey(symbol.Name, symbol.Connection.VendorName);
            // The caller's element itself is renamed and given name and vendor children under the
            // element names TryGetKey reads, and it is then stored by reference.
            settings.Name = j.ll.겱걶();
            settings.Add(new XElement(j.ll.걹(), symbol.Name));
            settings.Add(new XElement(j.ll.겱걚(), symbol.Connection.VendorName));
            this.userSettings[key] = settings;
        }

        private void OnTimerTick(object state)
        {
            var settingsXml = this.LoadSymbolsXml();
            // A failed download leaves the earlier presets untouched. Keys missing from a new
            // document are never removed.
            if (settingsXml == null)
            {
                return;
            }
            foreach (var settingElement in settingsXml.Elements())
            {
                if (TryGetKey(settingElement, out var key))
                {
                    this.presetSettings[key] = settingElement;
                }
            }
        }

        private XElement LoadSymbolsXml()
        {
            try
            {
                // XElement.Load reads the whole stream inside the using block. .Result blocks the
                // timer thread until the response arrives, and any failure is logged and yields
                // null.
                using (var httpClient = new HttpClient())
                {
                    return XElement.Load(httpClient.GetStreamAsync(j.ll.겱걲()).Result);
                }
            }
            catch (Exception ex)
            {
                global::TradingPlatform.BusinessLayer.Core.Instance.Loggers.Log(ex, null);
                return null;
            }
        }

        private static string BuildKey(string symbolName, string connectionVendorName)
        {
            // For symbol "ES" on vendor "V", the key is "ES", then the string j.ll.겱겝() returns,
            // then "V".
            return symbolName + j.ll.겱겝() + connectionVendorName;
        }

        private static bool TryGetKey(XElement settingXElement, out string key)
        {
            // On failure the key stays empty and the caller skips the element.
            key = string.Empty;
            var name = settingXElement.Element(j.ll.걹());
            if (name == null)
            {
                return false;
            }
            var connectionVendorName = settingXElement.Element(j.ll.겱걚());
            if (connectionVendorName == null)
            {
                return false;
            }
            key = BuildKey(name.Value, connectionVendorName.Value);
            return true;
        }
    }
}
