/*
 * Query command that looks up a plugin by its ID string and hands the result to CommandCallback;
 * CallerPlugin records which plugin made the request.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandGetPluginByID : ApplicationCommand
    {
        private string id;
        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        public Action<IPlugin> CommandCallback;

        private IPlugin callerPlugin;
        public IPlugin CallerPlugin
        {
            get { return callerPlugin; }
            set { callerPlugin = value; }
        }

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.GetPluginByID; }
        }
    }
}
