/*
 * Adds a NeedToReset flag to RecentCumulative that outside code sets. A full Reset or adding a
 * trade clears the flag, while Add(double) and Subtract are not virtual and leave it as it is.
 */
using ScalperInternals;
using TradingPlatform.BusinessLayer;

namespace ScalperInternals.Recent
{
    internal class RecentCumulativeLevel : RecentCumulative
    {
        private bool needToReset;

        public bool NeedToReset
        {
            get { return needToReset; }
            set { needToReset = value; }
        }

        internal override void Reset()
        {
            base.Reset();
            NeedToReset = false;
        }

        internal override void Add(Last last)
        {
            base.Add(last);
            NeedToReset = false;
        }
    }
}
