/*
 * Command to close the control center. It carries flags for skipping the confirmation and for
 * restarting afterwards, plus the folder and name of the process involved.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandCloseControlCenter : ApplicationCommand
    {
        private bool closeWithouConfirmation;
        public bool CloseWithoutConfirmation
        {
            get { return closeWithouConfirmation; }
            set { closeWithouConfirmation = value; }
        }

        private bool restartAfterClose;
        public bool RestartAfterClose
        {
            get { return restartAfterClose; }
            set { restartAfterClose = value; }
        }

        /// <summary>
        /// Folder and name default to empty strings rather than null, so readers always get a
        /// string, even when no restart target is set.
        /// </summary>
        private string processFolder = string.Empty;
        public string ProcessFolder
        {
            get { return processFolder; }
            set { processFolder = value; }
        }

        private string processName = string.Empty;
        public string ProcessName
        {
            get { return processName; }
            set { processName = value; }
        }

        public override ApplicationCommandType CommandType
        {
            get { return ApplicationCommandType.CloseControlCenter; }
        }
    }
}
