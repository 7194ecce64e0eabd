// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
// The stand-in connection's input: a header line
//   # symbol=NAME tick=SIZE account=NAME balance=AMOUNT replay=TIME
// then rows "time,kind,price,size" (ISO 8601 time; kind buy/sell for a trade by that aggressor,
// bid/ask for the size now resting at that price, 0 removing the level). Rows before replay are
// history, the rest are replayed live.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    internal enum FeedRowKind { Buy, Sell, Bid, Ask }

    internal sealed class FeedRow
    {
        public DateTime Time;
        public FeedRowKind Kind;
        public double Price;
        public double Size;

        public bool IsTrade => this.Kind == FeedRowKind.Buy || this.Kind == FeedRowKind.Sell;
    }

    internal sealed class FeedFile
    {
        public string SymbolName = "SYMBOL";
        public double TickSize = 0.01;
        public string AccountName = "Account";
        public double Balance;
        public DateTime ReplayFrom = DateTime.MaxValue;
        public readonly List<FeedRow> History = new List<FeedRow>();
        public readonly List<FeedRow> Live = new List<FeedRow>();

        public static FeedFile Read(string path) => Parse(File.ReadAllLines(path));

        public static FeedFile Parse(IEnumerable<string> lines)
        {
            var feed = new FeedFile();
            var rows = new List<FeedRow>();
            int lineNo = 0;
            foreach (string raw in lines)
            {
                lineNo++;
                string line = raw.Trim();
                if (line.Length == 0)
                    continue;
                if (line.StartsWith("#"))
                {
                    foreach (string pair in line.TrimStart('#').Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int eq = pair.IndexOf('=');
                        if (eq > 0)
                            feed.SetHeader(pair.Substring(0, eq).ToLowerInvariant(), pair.Substring(eq + 1));
                    }
                    continue;
                }
                string[] cells = line.Split(',');
                if (cells.Length != 4)
                    throw new FormatException($"line {lineNo}: expected time,kind,price,size");
                FeedRowKind kind;
                switch (cells[1].Trim().ToLowerInvariant())
                {
                    case "buy": kind = FeedRowKind.Buy; break;
                    case "sell": kind = FeedRowKind.Sell; break;
                    case "bid": kind = FeedRowKind.Bid; break;
                    case "ask": kind = FeedRowKind.Ask; break;
                    default: throw new FormatException($"line {lineNo}: unknown kind '{cells[1]}'");
                }
                rows.Add(new FeedRow
                {
                    Time = ParseTime(cells[0]),
                    Kind = kind,
                    Price = double.Parse(cells[2], CultureInfo.InvariantCulture),
                    Size = double.Parse(cells[3], CultureInfo.InvariantCulture)
                });
            }
            // In time order; rows of one time keep their order in the file.
            foreach (var row in rows.OrderBy(r => r.Time))
                (row.Time < feed.ReplayFrom ? feed.History : feed.Live).Add(row);
            return feed;
        }

        private void SetHeader(string key, string value)
        {
            switch (key)
            {
                case "symbol": this.SymbolName = value; break;
                case "tick": this.TickSize = double.Parse(value, CultureInfo.InvariantCulture); break;
                case "account": this.AccountName = value; break;
                case "balance": this.Balance = double.Parse(value, CultureInfo.InvariantCulture); break;
                case "replay": this.ReplayFrom = ParseTime(value); break;
            }
        }

        private static DateTime ParseTime(string text) =>
            DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }
}
