// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// One news feed: its name, address and whether it is read.
    /// </summary>
    public class RssItem
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public bool Active { get; set; }
    }
}
