/*
 * Command with no payload that requests a workspace lock; it carries no workspace ID.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandLockWorkspace : ApplicationCommand
    {
        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.LockWorkspace; }
        }
    }
}
