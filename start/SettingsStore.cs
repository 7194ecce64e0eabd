/*
 * Holds settings in memory for one run: plain values by key, one default list per template type
 * and group, and named templates per template type and group. Nothing is read from or written to
 * disk, so everything starts over on each run.
 */
using System.Collections.Generic;
using System.Linq;
using TradingPlatform.BusinessLayer;
using TradingPlatform.PresentationLayer.Plugins;
using TradingPlatform.PresentationLayer.Plugins.ViewControllers;

namespace TradingPlatform.Start
{
    /// <summary>
    /// The program's settings, kept for the run: the feed's symbol is the default symbol; default
    /// settings and templates are kept by template type and group.
    /// </summary>
    internal sealed class SettingsStore : ISettingsProvider
    {
        /// <summary>
        /// Values by key. Unknown keys read as null.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// One default list per (template type, group) pair. Setting it again replaces the list.
        /// </summary>
        private readonly Dictionary<(TemplateType, string), IList<SettingItem>> defaults = new Dictionary<(TemplateType, string), IList<SettingItem>>();
        /// <summary>
        /// Created on first use by Templates, so every pair ever asked for has a list, possibly
        /// empty.
        /// </summary>
        private readonly Dictionary<(TemplateType, string), List<SettingItemGroup>> templates = new Dictionary<(TemplateType, string), List<SettingItemGroup>>();

        public SettingsStore(Symbol symbol)
        {
            // With no feed symbol, the default symbol is switched off and DefaultSymbol holds
            // null.
            this.values["UseDefaultSymbol"] = symbol != null;
            this.values["DefaultSymbol"] = symbol;
            this.values["UseDefaultAccount"] = false;
            // The general settings that the platform reads by name, with the defaults its code implies.
            this.values["Display quantity in lots"] = false;
            this.values[j.ll.건겏()] = false;
            this.values[SettingKeys.OnlyDisplayNetworkTimeout] = false;
        }

        /// <summary>
        /// Returns null for a key never set, so a reader cannot tell it apart from a key set to
        /// null.
        /// </summary>
        public object GetSettingValue(string settingKey) => this.values.TryGetValue(settingKey, out object value) ? value : null;

        public void SetSettingValue(string settingKey, object value) => this.values[settingKey] = value;

        public void SetSettingsAsDefault(TemplateType templateType, string groupName, IList<SettingItem> defaultSetting) => this.defaults[(templateType, groupName)] = defaultSetting;

        public IList<SettingItem> GetDefaultSettings(TemplateType templateType, string groupName) =>
            this.defaults.TryGetValue((templateType, groupName), out IList<SettingItem> settings) ? settings : null;

        /// <summary>
        /// Replaces a template with the same file name instead of adding a second one. Always
        /// reports success.
        /// </summary>
        public bool CreateTemplate(TemplateType templateType, string groupName, string fileName, IList<SettingItem> settingItems)
        {
            this.RemoveTemplate(templateType, groupName, fileName);
            this.Templates(templateType, groupName).Add(new SettingItemGroup(fileName, settingItems));
            return true;
        }

        /// <summary>
        /// True only when at least one template of that name was removed.
        /// </summary>
        public bool RemoveTemplate(TemplateType templateType, string groupName, string fileName) =>
            this.Templates(templateType, groupName).RemoveAll(t => t.Name == fileName) > 0;

        /// <summary>
        /// Returns a copy, so callers can change the list without touching the stored one. An
        /// unknown pair gives an empty list, never null.
        /// </summary>
        public IList<SettingItemGroup> GetTemplates(TemplateType templateType, string groupName) => this.Templates(templateType, groupName).ToList();

        /// <summary>
        /// Adds an empty list for a pair not seen before, which is why GetTemplates and
        /// RemoveTemplate never see null.
        /// </summary>
        private List<SettingItemGroup> Templates(TemplateType templateType, string groupName)
        {
            if (!this.templates.TryGetValue((templateType, groupName), out List<SettingItemGroup> list))
                this.templates[(templateType, groupName)] = list = new List<SettingItemGroup>();
            return list;
        }
    }
}
