/*
 * Command to create a workspace with a given name, optionally based on an existing workspace path.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandCreateWorkspace : ApplicationCommand
    {
        /// <summary>
        /// Null by default; the name has no initializer either, so both stay null until a caller
        /// assigns them.
        /// </summary>
        private string baseWorkspacePath = null;
        public string BaseWorkspacePath
        {
            get
            {
                return baseWorkspacePath;
            }
            set
            {
                baseWorkspacePath = value;
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public override ApplicationCommandType CommandType
        {
            get
            {
                return ApplicationCommandType.CreateWorkspace;
            }
        }
    }
}
