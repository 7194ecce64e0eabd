/*
 * Command asking the application to activate the plugin it carries; Plugin is a plain get/set over
 * its field.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandActivatePlugin : ApplicationCommand
    {
        private IPlugin plugin;
        public IPlugin Plugin
        {
            get { return plugin; }
            set { plugin = value; }
        }

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.ActivatePlugin; }
        }
    }
}
