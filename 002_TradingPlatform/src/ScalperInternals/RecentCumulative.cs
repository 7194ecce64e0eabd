/*
 * Keeps a running total of trade sizes and the tick count of the last trade added.
 */
using TradingPlatform.BusinessLayer;

namespace ScalperInternals
{
    internal class RecentCumulative
    {
        private double cumulative;
        private long lastUpdatedTime;

        public double Cumulative
        {
            get { return cumulative; }
            private set { cumulative = value; }
        }

        public long LastUpdatedTime
        {
            get { return lastUpdatedTime; }
            private set { lastUpdatedTime = value; }
        }

        public RecentCumulative()
        {
            // Reset is virtual, so in a derived class the override already runs during base
            // construction.
            Reset();
        }

        internal virtual void Reset()
        {
            Cumulative = 0;
            LastUpdatedTime = 0;
        }

        internal virtual void Add(Last last)
        {
            // A trade adds its size and stamps LastUpdatedTime with its Time ticks. Add(double)
            // and Subtract leave the time unchanged.
            Add(last.Size);
            LastUpdatedTime = last.Time.Ticks;
        }


        internal void Subtract(double size)
        {
            double cumulative = Cumulative - size;
            // The total is clamped at zero, so with Cumulative 3, Subtract(5) gives 0, not -2.
            if (cumulative < 0)
                cumulative = 0;
            Cumulative = cumulative;
        }

        internal void Add(double size)
        {
            Cumulative += size;
        }
    }
}
