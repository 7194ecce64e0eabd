// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// The news feeds the user reads.
    /// </summary>
    public class Rss : List<RssItem>
    {
    }
}
