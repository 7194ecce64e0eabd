// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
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

        public override string ToString() => $"{this.From} - {this.To}";
    }
}
