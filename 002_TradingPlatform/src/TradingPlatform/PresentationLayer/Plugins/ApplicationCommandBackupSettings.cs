/*
 * Command requesting a settings backup; the target file path is given at construction and can
 * still be changed through the public setter.
 */
namespace TradingPlatform.PresentationLayer.Plugins
{
    public class ApplicationCommandBackupSettings : ApplicationCommand
    {
        private string filePath = null;
        public string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                filePath = value;
            }
        }

        /// <summary>
        /// The path is stored as given; nothing here checks it for null or emptiness.
        /// </summary>
        public ApplicationCommandBackupSettings(string filePath)
        {
            FilePath = filePath;
        }

        public override ApplicationCommandType CommandType
        {
            get
            {
                return ApplicationCommandType.BackupSettings;
            }
        }
    }
}
