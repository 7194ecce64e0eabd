/*
 * Command to switch to the workspace whose ID is in WorkspaceId; like the remove command, the ID
 * starts null and is set through the property.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandSetWorkspace : ApplicationCommand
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
                return ApplicationCommandType.SetWorkspace;
            }
        }
    }
}
