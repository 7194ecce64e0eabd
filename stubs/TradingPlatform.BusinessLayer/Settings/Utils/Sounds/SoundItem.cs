// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Utils.Sounds
{
    /// <summary>
    /// One sound of the platform: its name, the file it plays, and whether it plays.
    /// </summary>
    public class SoundItem
    {
        public SoundItem(string name, string currentPath, bool enabled)
        {
            this.Name = name;
            this.CurrentPath = currentPath;
            this.Enabled = enabled;
        }

        public string Name { get; }

        public string CurrentPath { get; set; }

        public bool Enabled { get; set; }
    }
}
