// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>An exchange that lists symbols; the feed file names none.</summary>
    public class Exchange
    {
        private Exchange()
        {
        }

        public string Id { get; private set; }
    }
}
