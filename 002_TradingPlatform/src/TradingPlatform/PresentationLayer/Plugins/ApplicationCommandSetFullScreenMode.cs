/*
 * Command that switches the given plugin into or out of full-screen mode according to the
 * Fullscreen flag.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandSetFullScreenMode : ApplicationCommand
    {
        public IPlugin Plugin;
        public bool Fullscreen;

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.SetFullScreenMode; }
        }
    }
}
