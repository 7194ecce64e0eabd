// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    public class CustomSessionEventArgs : EventArgs
    {
        internal CustomSessionEventArgs(CustomSessionsContainer container, EntityLifecycle lifecycle)
        {
            this.Container = container;
            this.Lifecycle = lifecycle;
        }

        public CustomSessionsContainer Container { get; }

        public EntityLifecycle Lifecycle { get; }
    }
}
