// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer.Utils
{
    public class Interval<T>
    {
        public Interval(T from, T to) { this.From = from; this.To = to; }
        public T From { get; set; }
        public T To { get; set; }
    }
}
