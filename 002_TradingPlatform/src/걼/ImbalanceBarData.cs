/*
 * Holds the imbalance results for one bar: per-price level state keyed by price, the two edge
 * volume ratios, and the delta change from the previous bar. The calculator keeps one instance per
 * bar and reuses it, along with its level objects, whenever that bar is updated again.
 */
using System.Collections.Generic;

namespace 걼
{
    internal class ImbalanceBarData
    {
        public Dictionary<double, ImbalancePriceLevel> PriceLevelCache
        {
            get { return priceLevelCache; }
            private set { priceLevelCache = value; }
        }

        public double RatioLow
        {
            get { return ratioLow; }
            internal set { ratioLow = value; }
        }

        public double RatioHigh
        {
            get { return ratioHigh; }
            internal set { ratioHigh = value; }
        }

        public double DeltaChange
        {
            get { return deltaChange; }
            internal set { deltaChange = value; }
        }

        /// <summary>
        /// The cache starts empty so callers can add levels to it without null checks.
        /// </summary>
        public ImbalanceBarData()
        {
            PriceLevelCache = new Dictionary<double, ImbalancePriceLevel>();
        }

        private Dictionary<double, ImbalancePriceLevel> priceLevelCache;

        private double ratioLow;

        private double ratioHigh;

        private double deltaChange;
    }
}
