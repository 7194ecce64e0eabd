// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>An exchange that lists symbols: the feed file names none, so each connection's feed is its one exchange, named as its connection.</summary>
    public class Exchange
    {
        internal Exchange(string id)
        {
            this.Id = id;
        }

        public string Id { get; private set; }
    }
}
