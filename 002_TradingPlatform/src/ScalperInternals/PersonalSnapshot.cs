/*
 * Holds ask and bid SnapshotSide counters together with a start timestamp. Reset zeroes the
 * cumulative, liquidity-change and change-size figures on both sides and restamps the time from
 * the platform's UTC clock. Each of the three partial resets clears one figure on both sides and
 * leaves the timestamp unchanged.
 */
using System;
using TradingPlatform.BusinessLayer;

namespace ScalperInternals
{
    internal class PersonalSnapshot
    {
        private SnapshotSide ask;
        private SnapshotSide bid;
        private DateTime starCalculationTime;
        public SnapshotSide Ask
        {
            get { return ask; }
            private set { ask = value; }
        }

        public SnapshotSide Bid
        {
            get { return bid; }
            private set { bid = value; }
        }

        public DateTime StarCalculationTime
        {
            get { return starCalculationTime; }
            private set { starCalculationTime = value; }
        }

        public PersonalSnapshot()
        {
            // Both sides must exist before Reset runs, because Reset and every partial reset
            // dereference them.
            Ask = new SnapshotSide();
            Bid = new SnapshotSide();
            Reset();
        }

        public void Reset()
        {
            ResetCumulative();
            ResetLiquidityChanges();
            ResetChangeSize();
            StarCalculationTime = Core.Instance.TimeUtils.DateTimeUtcNow;
        }

        internal void ResetChangeSize()
        {
            Ask.ResetChangeSize();
            Bid.ResetChangeSize();
        }

        internal void ResetLiquidityChanges()
        {
            Ask.ResetLiquidityChanges();
            Bid.ResetLiquidityChanges();
        }

        internal void ResetCumulative()
        {
            Ask.ResetCumulative();
            Bid.ResetCumulative();
        }

    }
}
