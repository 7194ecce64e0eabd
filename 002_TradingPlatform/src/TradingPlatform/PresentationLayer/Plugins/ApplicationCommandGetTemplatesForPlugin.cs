/*
 * Query command for the template names allowed for one plugin; the type it reports is
 * GetAllowedTemplates.
 */
using System;
using System.Collections.Generic;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandGetTemplatesForPlugin : ApplicationCommand
    {
        public string PluginName;
        public Action<List<string>> Callback;

        public override ApplicationCommandType CommandType => ApplicationCommandType.GetAllowedTemplates;
    }
}
