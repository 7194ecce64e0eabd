/*
 * Command to remove the workspace identified by WorkspaceId, a string that stays null until a
 * caller assigns it.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandRemoveWorkspace : ApplicationCommand
    {
        private string workspaceId;
        public string WorkspaceId
        {
            get
            {
                return workspaceId;
            }
            set
            {
                workspaceId = value;
            }
        }

        public override ApplicationCommandType CommandType
        {
            get
            {
                return ApplicationCommandType.RemoveWorkspace;
            }
        }
    }
}
