// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The orders that the platform keeps itself; the stand-in server takes every order at once, so there are none.</summary>
    public class LocalOrders : IEnumerable<LocalOrder>
    {
        private readonly List<LocalOrder> orders = new List<LocalOrder>();

        internal LocalOrders()
        {
        }

        public event EventHandler<LocalOrderEventArgs> Updated;

        public IEnumerator<LocalOrder> GetEnumerator() => this.orders.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        public class LocalOrderEventArgs : EventArgs
        {
            private LocalOrderEventArgs(LocalOrder localOrder, EntityLifecycle lifecycle)
            {
                this.LocalOrder = localOrder;
                this.Lifecycle = lifecycle;
            }

            public LocalOrder LocalOrder { get; }

            public EntityLifecycle Lifecycle { get; }
        }
    }
}
