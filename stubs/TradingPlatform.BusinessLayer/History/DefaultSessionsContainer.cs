// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The sessions used when none is chosen: the whole day.</summary>
    public static class DefaultSessionsContainer
    {
        public static CustomSessionsContainer Instance { get; } =
            new CustomSessionsContainer("Default", "All day", new CustomSessionsContainer.Session(TimeSpan.Zero, TimeSpan.Zero));
    }
}
