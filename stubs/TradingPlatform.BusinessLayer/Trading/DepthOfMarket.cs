// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The book of a symbol as the feed's bid and ask rows leave it.</summary>
    public class DepthOfMarket
    {
        private readonly Symbol symbol;

        internal DepthOfMarket(Symbol symbol)
        {
            this.symbol = symbol;
        }

        public DepthOfMarketAggregatedCollections GetDepthOfMarketAggregatedCollections(GetDepthOfMarketParameters parameters)
        {
            var p = parameters?.GetLevel2ItemsParameters ?? new GetLevel2ItemsParameters();
            Level2Item[] bids = this.Side(true, p);
            Level2Item[] asks = this.Side(false, p);
            if (parameters != null && parameters.CalculateImbalancePercent)
            {
                for (int i = 0; i < Math.Max(bids.Length, asks.Length); i++)
                {
                    double bid = i < bids.Length ? bids[i].Size : 0;
                    double ask = i < asks.Length ? asks[i].Size : 0;
                    if (i < bids.Length)
                        bids[i].ImbalancePercent = bid / (bid + ask) * 100;
                    if (i < asks.Length)
                        asks[i].ImbalancePercent = ask / (bid + ask) * 100;
                }
            }
            return new DepthOfMarketAggregatedCollections(bids, asks);
        }

        private Level2Item[] Side(bool bidSide, GetLevel2ItemsParameters p)
        {
            List<Level2Item> levels = this.symbol.BookSide(bidSide);
            IEnumerable<Level2Item> items;
            if (p.AggregateMethod == AggregateMethod.None)
            {
                items = levels.Select(l => new Level2Item(l.Price, l.Size, l.QuoteTime));
            }
            else
            {
                double step = double.IsNaN(p.CustomTickSize) || p.CustomTickSize <= 0 ? this.symbol.TickSize : p.CustomTickSize;
                // A bid joins the step at or below its price, an ask the step at or above it.
                items = levels
                    .GroupBy(l => this.symbol.RoundPriceToTickSize((bidSide ? Math.Floor(l.Price / step + 1e-9) : Math.Ceiling(l.Price / step - 1e-9)) * step, step))
                    .Select(g => new Level2Item(g.Key, g.Sum(l => l.Size), g.Max(l => l.QuoteTime), g.ToArray()));
            }
            if (p.LevelsCount > 0)
                items = items.Take(p.LevelsCount);
            Level2Item[] result = items.ToArray();
            if (p.CalculateCumulative)
            {
                double sum = 0;
                foreach (Level2Item item in result)
                    item.Cumulative = sum += item.Size;
            }
            return result;
        }
    }
}
