// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>A level of the book (or several levels joined by price).</summary>
    public class Level2Item
    {
        internal Level2Item(double price, double size, DateTime quoteTime, Level2Item[] detailedLevels = null)
        {
            this.Price = price;
            this.Size = size;
            this.QuoteTime = quoteTime;
            this.DetailedLevels = detailedLevels;
        }

        public double Price { get; }

        public double Size { get; }

        public DateTime QuoteTime { get; }

        /// <summary>The sum of the sizes from the best level down to this one.</summary>
        public double Cumulative { get; internal set; } = double.NaN;

        /// <summary>This level's share, in percent, of its size and the size on the other side at the same depth.</summary>
        public double ImbalancePercent { get; internal set; } = double.NaN;

        /// <summary>The market maker; the feed names none.</summary>
        public string MMID => null;

        /// <summary>The book levels that were joined into this one.</summary>
        public Level2Item[] DetailedLevels { get; }
    }
}
