// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// The stand-in connection replaces the market-data and broker server: it reads one feed file (FeedFile),
// serves its symbol and account, gives the rows before the header's replay time as history and replays
// the rest in time order, each after its gap to the row before, as live quotes, trades and book changes.
// Its TradingServer fills the orders placed on it against the replayed trades.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace TradingPlatform.BusinessLayer
{
    public class Connection
    {
        private readonly FeedFile feed;
        private readonly ManualResetEvent stopReplay = new ManualResetEvent(false);
        private readonly Stopwatch sinceLastRow = new Stopwatch();
        private Thread replayThread;
        private DateTime lastRowTime;
        private int nextLiveRow;

        internal Connection(string feedPath)
        {
            this.FeedPath = feedPath;
            this.Id = Path.GetFullPath(feedPath);
            this.Name = Path.GetFileNameWithoutExtension(feedPath);
            this.feed = FeedFile.Read(feedPath);
            this.lastRowTime = this.feed.ReplayFrom != DateTime.MaxValue ? this.feed.ReplayFrom
                : this.feed.History.Count > 0 ? this.feed.History[this.feed.History.Count - 1].Time : DateTime.UtcNow;
            this.Symbol = new Symbol(this, this.feed);
            this.Account = new Account(this, this.feed);
            this.BusinessObjects = new ConnectionBusinessObjects(this);
            this.Server = new TradingServer(this);
        }

        internal string FeedPath { get; }

        public string Id { get; }

        public string Name { get; }

        /// <summary>The stand-in's own server: a replay of a feed file.</summary>
        public string VendorName => "FeedFile";

        /// <summary>The server runs in this process.</summary>
        public ConnectionType Type => ConnectionType.Local;

        public ConnectionState State { get; private set; } = ConnectionState.Disconnected;

        public ConnectionResult LastConnectionResult { get; private set; }

        /// <summary>No network lies between the platform and this server, so no timing is known.</summary>
        public TimeSpan? PingTime => null;

        public TimeSpan? RoundTripTime => null;

        public ConnectionBusinessObjects BusinessObjects { get; }

        public HistoryMetadata HistoryMetaData { get; } = new HistoryMetadata();

        internal Symbol Symbol { get; }

        internal Account Account { get; }

        internal TradingServer Server { get; }

        /// <summary>The currency of the feed's prices and of the account; the feed names none, so amounts are counted to hundredths.</summary>
        internal Asset Currency { get; } = new Asset(null, 2);

        /// <summary>The server's clock: the time of the last replayed row and the time since it.</summary>
        internal DateTime Now
        {
            get
            {
                lock (this.sinceLastRow)
                    return this.lastRowTime + this.sinceLastRow.Elapsed;
            }
        }

        public void Disconnect()
        {
            if (this.State == ConnectionState.Disconnected)
                return;
            this.SetState(ConnectionState.Disconnecting);
            this.stopReplay.Set();
            if (this.replayThread != null && this.replayThread != Thread.CurrentThread)
                this.replayThread.Join();
            this.replayThread = null;
            this.SetState(ConnectionState.Disconnected);
        }

        public void SendCustomRequest(CancelAllOpenOrdersRequests request) => this.Server.CancelAll(request);

        public override string ToString() => this.Name;

        /// <summary>Connects; the server's clock stands at the replay's start until StartReplay.</summary>
        internal void Connect()
        {
            this.SetState(ConnectionState.Connecting);
            this.LastConnectionResult = new ConnectionResult(ConnectionState.Connected, null);
            this.SetState(ConnectionState.Connected);
            this.stopReplay.Reset();
        }

        /// <summary>Starts the replay of the live rows, and the clock with it, unless it runs or the connection is not connected.</summary>
        internal void StartReplay()
        {
            if (this.State != ConnectionState.Connected || this.replayThread != null)
                return;
            lock (this.sinceLastRow)
                this.sinceLastRow.Restart();
            this.replayThread = new Thread(this.Replay) { IsBackground = true, Name = "Replay " + this.Name };
            this.replayThread.Start();
        }

        private void Replay()
        {
            for (; this.nextLiveRow < this.feed.Live.Count; this.nextLiveRow++)
            {
                FeedRow row = this.feed.Live[this.nextLiveRow];
                TimeSpan wait = row.Time - this.Now;
                if (wait > TimeSpan.Zero && this.stopReplay.WaitOne(wait))
                    return;
                if (this.stopReplay.WaitOne(0))
                    return;
                lock (this.sinceLastRow)
                {
                    this.lastRowTime = row.Time;
                    this.sinceLastRow.Restart();
                }
                try
                {
                    this.Symbol.Replay(row);
                    if (row.IsTrade)
                        this.Server.OnTrade(row);
                }
                catch (Exception ex)
                {
                    Core.Instance.Loggers.Log(ex);
                }
            }
        }

        private void SetState(ConnectionState state)
        {
            ConnectionState previous = this.State;
            if (previous == state)
                return;
            this.State = state;
            Core.Instance.Connections.RaiseStateChanged(this, new ConnectionStateChangedEventArgs(previous, state));
        }
    }
}
