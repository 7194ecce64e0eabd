// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The stand-in connection's trading account: its name and opening balance come from the feed file's header.</summary>
    public class Account : BusinessObject
    {
        internal Account(Connection connection, FeedFile feed)
            : base(connection)
        {
            this.Id = feed.AccountName;
            this.Name = feed.AccountName;
            this.Balance = feed.Balance;
        }

        public string Id { get; }

        public string Name { get; }

        /// <summary>The cash of the account: the opening balance plus the realized profit and loss of its trades.</summary>
        public double Balance { get; private set; }

        public BusinessObjectState State => BusinessObjectState.Fine;

        /// <summary>The stand-in server keeps one net position per symbol.</summary>
        public NettingType NettingType => NettingType.OnePosition;

        public event Action<Account> Updated;

        public AccountInfo CreateInfo() => new AccountInfo(this.ConnectionId, this.Id);

        internal void AddRealizedPnL(double pnl)
        {
            this.Balance += pnl;
            this.Updated?.Invoke(this);
        }

        internal void RaiseUpdated() => this.Updated?.Invoke(this);

        public override string ToString() => this.Name;
    }
}
