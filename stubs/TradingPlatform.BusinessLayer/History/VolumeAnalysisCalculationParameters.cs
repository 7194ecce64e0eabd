// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>How volume analysis counts trades: which trades, by what price step, how a side is told.</summary>
    public class VolumeAnalysisCalculationParameters
    {
        /// <summary>Trades smaller than this are left out (0: none is).</summary>
        public double FilteredVolume { get; set; }

        /// <summary>Price levels are this many ticks wide (at least 1).</summary>
        public int CustomStep { get; set; }

        /// <summary>The tick the levels are counted in, when not the symbol's own (NaN or 0: the symbol's).</summary>
        public double CustomTickSize { get; set; }

        public DeltaCalculationType DeltaCalculationType { get; set; }

        public CumulativeDeltaReset CumulativeDeltaReset { get; set; }

        public bool ForceReload { get; set; }

        public ISessionsContainer SessionsContainer { get; set; }

        public TimeZone TimeZone { get; set; }

        /// <summary>Whether the volumes by price level are computed too (else only the totals).</summary>
        public bool CalculatePriceLevels { get; set; }

        /// <summary>Counts one trade into data (unless filtered out); previous keeps the last price for tick direction.</summary>
        internal void Add(VolumeAnalysisData data, HistoryTrade trade, double symbolTickSize, ref double previousPrice, ref bool? previousSide)
        {
            bool? buy = this.Side(trade, previousPrice, previousSide);
            previousPrice = trade.Price;
            previousSide = buy ?? previousSide;
            if (this.FilteredVolume > 0 && trade.Size < this.FilteredVolume)
                return;
            if (this.SessionsContainer != null && !this.SessionsContainer.ContainsDate(trade.Time))
                return;
            double tick = this.CustomTickSize > 0 ? this.CustomTickSize : symbolTickSize;
            double step = (tick > 0 ? tick : 0) * Math.Max(1, this.CustomStep);
            double level = step > 0 ? Math.Round(Math.Floor(trade.Price / step + 1e-9) * step, 10) : trade.Price;
            data.Add(trade.Price, level, trade.Size, buy, this.CalculatePriceLevels);
        }

        private bool? Side(HistoryTrade trade, double previousPrice, bool? previousSide)
        {
            switch (this.DeltaCalculationType)
            {
                case DeltaCalculationType.TickDirection:
                    if (double.IsNaN(previousPrice) || trade.Price == previousPrice)
                        return previousSide;
                    return trade.Price > previousPrice;
                case DeltaCalculationType.BidAsk:
                case DeltaCalculationType.BySideOfMarket:
                    if (!double.IsNaN(trade.Ask) && trade.Price >= trade.Ask)
                        return true;
                    if (!double.IsNaN(trade.Bid) && trade.Price <= trade.Bid)
                        return false;
                    goto default;
                default:
                    return trade.Side == AggressorFlag.Buy ? true : trade.Side == AggressorFlag.Sell ? false : null;
            }
        }
    }
}
