/*
 * Groups the recent cumulative totals for ask, bid and last into one object. The constructor
 * creates all three, and the readonly fields keep those same references for the object's lifetime.
 * ChangedLevels holds a RecentCumulativeLevelType value that only internal code can set.
 */
using ScalperInternals.Recent;
using TradingPlatform.PresentationLayer.Renderers.Scalper.Model;

namespace ScalperInternals
{
    internal class PersonalRecentCumulativeSnapshot
    {
        private readonly RecentCumulativeLevel ask;
        private readonly RecentCumulativeLevel bid;
        private readonly RecentCumulative last;
        private RecentCumulativeLevelType changedLevels;

        public RecentCumulativeLevel Ask => ask;

        public RecentCumulativeLevel Bid => bid;

        public RecentCumulative Last => last;

        public RecentCumulativeLevelType ChangedLevels
        {
            get { return changedLevels; }
            internal set { changedLevels = value; }
        }

        public PersonalRecentCumulativeSnapshot()
        {
           ask = new RecentCumulativeLevel();
           bid = new RecentCumulativeLevel();
           last = new RecentCumulative();
        }
    }
}
