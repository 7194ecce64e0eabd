/*
 * Command to play a sound, identified by a name and a file path.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandPlaySound : ApplicationCommand
    {
        public string SoundName;
        public string SoundPath;

        public override ApplicationCommandType CommandType => ApplicationCommandType.PlaySound;
    }
}
