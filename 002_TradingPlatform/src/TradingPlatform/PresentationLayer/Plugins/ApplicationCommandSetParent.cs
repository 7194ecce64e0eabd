/*
 * Command that makes Parent the parent of Plugin; both are public fields.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandSetParent : ApplicationCommand
    {
        public IPlugin Plugin;
        public IPlugin Parent;

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.SetParent; }
        }
    }
}
