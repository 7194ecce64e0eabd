// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The platform's clock and time zones.</summary>
    public class TimeUtilsManager
    {
        internal TimeUtilsManager()
        {
        }

        /// <summary>Now, in UTC: the server clock of a replaying connection (the replay's time), else the machine's clock.</summary>
        public DateTime DateTimeUtcNow
        {
            get
            {
                Connection replaying = Core.Instance.Connections.All.FirstOrDefault(c => c.IsReplaying);
                return replaying != null ? replaying.Now : DateTime.UtcNow;
            }
        }
    }
}
