/*
 * Command carrying the plugin, as a public field, for a position correction request.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandCorrectPosition : ApplicationCommand
    {  
        public IPlugin Plugin;

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.CorrectPosition; }
        }
    }
}
