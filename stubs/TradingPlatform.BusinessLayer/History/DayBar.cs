// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
namespace TradingPlatform.BusinessLayer
{
    /// <summary>The symbol's day so far: its last trade.</summary>
    public class DayBar
    {
        internal DayBar(double last, double lastSize)
        {
            this.Last = last;
            this.LastSize = lastSize;
        }

        public double Last { get; }

        public double LastSize { get; }
    }
}
