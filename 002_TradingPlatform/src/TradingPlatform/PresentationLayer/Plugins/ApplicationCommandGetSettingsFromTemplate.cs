/*
 * Query command naming a template and a plugin; the matching setting items are handed to Callback
 * rather than returned.
 */
using System;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandGetSettingsFromTemplate : ApplicationCommand
    {
        public string TemplateName;
        public string PluginName;
        public Action<IList<BusinessLayer.SettingItem>> Callback;

        public override ApplicationCommandType CommandType => ApplicationCommandType.GetSettingsFromTemplate;
    }
}
