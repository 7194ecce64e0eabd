// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System.Collections.Generic;

namespace TradingPlatform.BusinessLayer.Utils
{
    /// <summary>
    /// The span from From to To.
    /// </summary>
    public class Interval<T>
    {
        public Interval(T from, T to)
        {
            this.From = from;
            this.To = to;
        }

        public T From { get; }

        public T To { get; }

        /// <summary>The smaller end.</summary>
        public T Min => this.IsReversal ? this.To : this.From;

        /// <summary>The larger end.</summary>
        public T Max => this.IsReversal ? this.From : this.To;

        /// <summary>Whether the span runs backwards (To before From).</summary>
        public bool IsReversal => Comparer<T>.Default.Compare(this.To, this.From) < 0;

        public override string ToString() => $"{this.From} - {this.To}";
    }
}
