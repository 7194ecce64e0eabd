/*
 * Command to restore settings from the archive whose path is held in ArchivePath.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandRecoverSettings : ApplicationCommand
    {
        /// <summary>
        /// Null until assigned; unlike the backup command, no constructor requires a path.
        /// </summary>
        private string archivePath = null;
        public string ArchivePath
        {
            get
            {
                return archivePath;
            }
            set
            {
                archivePath = value;
            }
        }

        public override ApplicationCommandType CommandType
        {
            get
            {
                return ApplicationCommandType.RecoverSettings;
            }
        }
    }
}
