/*
 * Query command for template info entries, delivered to CommandCallback as an array; its type
 * value is GetTemplates.
 */
using System;

namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandGetTemeplates : ApplicationCommand
    {
        public Action<IPluginInfoBase[]> CommandCallback;

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.GetTemplates; }
        }
    }
}
